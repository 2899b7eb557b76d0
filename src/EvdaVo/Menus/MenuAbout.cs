/*
 * Menu entry MENU_ABOUT for the Vehicle contract, with MENU_SETTING as base and MENU_ALARM_SETTING
 * as previous menu. Execute opens a new AboutViewModel in a non-modal window.
 */
using Caliburn.Micro;
using EvdaVo.ViewModels;
using AlreTraUI;

namespace EvdaVo.Menus
{
    [MenuPart(Contract = "Vehicle", BaseMenu = "MENU_SETTING", PreviousMenu = "MENU_ALARM_SETTING")]
    public class MenuAbout : MenuPart
    {
        public MenuAbout()
            : base("MENU_ABOUT")
        {
        }

        public override void Execute()
        {
            IoC.Get<IWindowManager>().ShowWindow(new AboutViewModel());
        }
    }
}
