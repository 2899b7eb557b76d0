/*
 * Builds the docked screen area for the "Vehicle" region once its view loads. It opens every
 * screen, waits briefly, and restores a saved layout from Settings or from the Default copy. It
 * then shows each screen and publishes a loaded message.
 */
using System;
using System.IO;
using System.Windows;
using EvdaVo.Views;
using AlreTraServiceSystem.DomainModel;
using Caliburn.Micro;
using System.ComponentModel.Composition;
using AlreTraUI;
using AlreTraUtils;

namespace EvdaVo.ViewModels
{

    [Export("Vehicle", typeof(IDockScreenManager))]
    public class DockViewModel : DockScreenManager
    {
        public DockViewModel() : base("Vehicle")
        {
        }
        protected override async void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            Initialize(view as FrameworkElement);
            foreach(var screen in Screens)
            screen.Open(true);

            await Util.Delay(200);

            // Prefers the layout that MainViewModel saves on close, and falls back to the Default
            // layout until one exists.
            string filePath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + @"Settings\layout.xml";
            if (!File.Exists(filePath))
                filePath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + @"Default\layout.xml";

            Restore(filePath);

            foreach (var screen in Screens)
                screen.Show();

            IoC.Get<IEventAggregator>().Publish(new DockWindowLoadedMessage("Vehicle"));
        }
    }
}
