// Stand-in for Telerik UI for WPF (not served): Telerik.Windows.Controls.RadMenuItem, a WPF MenuItem whose
// Click hands its handlers a RadRoutedEventArgs.
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadMenuItem : MenuItem
    {
        /// <summary>MenuItem's Click with Telerik's handler type: (object sender, RadRoutedEventArgs e).</summary>
        public static new readonly RoutedEvent ClickEvent =
            EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble, typeof(RadRoutedEventHandler), typeof(RadMenuItem));

        public new event RadRoutedEventHandler Click
        {
            add { AddHandler(ClickEvent, value); }
            remove { RemoveHandler(ClickEvent, value); }
        }

        protected override void OnClick()
        {
            base.OnClick();
            RaiseEvent(new RadRoutedEventArgs(ClickEvent, this));
        }
    }

    public delegate void RadRoutedEventHandler(object sender, RadRoutedEventArgs e);
}
