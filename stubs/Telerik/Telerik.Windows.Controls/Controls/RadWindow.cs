// Stand-in for Telerik UI for WPF (not served): Telerik.Windows.Controls.RadWindow, a WPF Window whose
// Header is its title.
using System.Windows;

namespace Telerik.Windows.Controls
{
    public class RadWindow : Window
    {
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(object), typeof(RadWindow), new PropertyMetadata(null, onHeaderChanged));

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        private static void onHeaderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((RadWindow)d).Title = e.NewValue == null ? string.Empty : e.NewValue.ToString();
        }
    }
}
