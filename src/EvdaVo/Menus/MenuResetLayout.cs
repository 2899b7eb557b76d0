/*
 * Adds a Reset Layout entry to the Vehicle view menu, followed by a separator. If
 * Default\layout.xml exists next to the executable, running the entry restores the dock layout
 * from that file and then reopens the screen titled 单据系统. If the file is missing, it closes and
 * reopens every screen instead.
 */
using System;
using System.IO;
using System.Linq;
using Caliburn.Micro;
using EvdaVo.Resources.Localization;
using AlreTraUI;

namespace EvdaVo.Menus
{
    [MenuPart(Contract = "Vehicle", BaseMenu = "MENU_VIEW")]
    public class MenuResetLayout : MenuPart
    {
        public MenuResetLayout()
            : base("MENU_RESET_LAYOUT")
        {
        }

        /// <summary>
        /// Async void, so the menu caller does not wait for the delayed reopen, and exceptions
        /// raised after the await do not reach it.
        /// </summary>
        public async override void Execute()
        {
            var dockScreenManager = IoC.Get<IDockScreenManager>("Vehicle");
            var path = AppDomain.CurrentDomain.BaseDirectory + @"Default\layout.xml";
            if (File.Exists(path))
            {
                dockScreenManager.Restore(path);
                var ticketScreen = dockScreenManager.Screens.FirstOrDefault(s => s.DisplayName == "单据系统");
                await AlreTraUtils.Util.Delay(100);
                if (ticketScreen != null)
                {
                    ticketScreen.Close();
                    ticketScreen.Open(false);
                }
            }
            else
            {
                foreach (var screen in dockScreenManager.Screens)
                {
                    screen.Close();
                    screen.Open(false);
                }
            }
        }
    }

    [MenuPart(Contract = "Vehicle", BaseMenu = "MENU_VIEW", PreviousMenu = "MENU_RESET_LAYOUT")]
    public class MenuViewSeparator : MenuPart
    {
        public MenuViewSeparator()
        {
            IsSeparator = true;
        }
    }

}
