// Stand-in for Telerik UI for WPF (not served): the group descriptor of a grid column
// (Telerik.Windows.Controls.GridView.ColumnGroupDescriptor).
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls.GridView
{
    /// <summary>Groups by a column.</summary>
    public class ColumnGroupDescriptor : IGroupDescriptor
    {
        public GridViewColumn Column { get; set; }
    }
}
