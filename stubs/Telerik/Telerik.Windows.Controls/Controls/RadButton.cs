// Stand-in for Telerik UI for WPF (not served): Telerik.Windows.Controls.RadButton, a WPF Button.
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadButton : Button
    {
    }
}
