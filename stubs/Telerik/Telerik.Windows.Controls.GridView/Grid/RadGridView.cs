// Stand-in for Telerik UI for WPF (not served): Telerik.Windows.Controls.RadGridView, the grid control.
using Telerik.Windows.Controls.GridView;

namespace Telerik.Windows.Controls
{
    public class RadGridView : GridViewDataControl
    {
    }
}
