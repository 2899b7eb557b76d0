// Stand-in for Telerik UI for WPF (not served): Telerik.Windows.RadRoutedEventArgs, the routed event data of Telerik controls.
using System.Windows;

namespace Telerik.Windows
{
    public class RadRoutedEventArgs : RoutedEventArgs
    {
        public RadRoutedEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
        }
    }
}
