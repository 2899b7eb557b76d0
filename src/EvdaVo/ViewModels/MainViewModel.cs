/*
 * Hosts the main window, taking dock, menu and status-bar regions by MEF import under the
 * "Vehicle" contract. On close it saves the dock layout and alarm settings, then shuts the
 * application down.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using Caliburn.Micro;
using EvdaVo.Models;
using AlreTraUI;

namespace EvdaVo.ViewModels
{
    public class MainViewModel : Screen
    {
        [Import("Vehicle", typeof(IDockScreenManager))]
        public IDockScreenManager DockRegion { get; set; }
        [Import("Vehicle", typeof(IPartManager<IMenuPart>))]
        public IPartManager<IMenuPart> MenuRegion { get; set; }
        [Import]
        public StatusBarViewModel StatusRegion { get; set; }

        protected override void OnDeactivate(bool close)
        {
            if (close)
            {
                // Writes to the same Settings path that DockViewModel reads on load, so the layout
                // carries over between runs.
                IoC.Get<IDockScreenManager>("Vehicle").Save(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + @"Settings\layout.xml");
                AlarmSettingManager.Instance.SaveSettings();
                Application.Current.Shutdown();
            }
            base.OnDeactivate(close);
        }
        public MainViewModel()
        {
            DisplayName = "示例客户端";
        }
    }
}
