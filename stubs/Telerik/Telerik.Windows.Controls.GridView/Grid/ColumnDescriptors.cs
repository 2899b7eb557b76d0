// Stand-in for Telerik UI for WPF (not served): the sort and group descriptors of a grid column
// (Telerik.Windows.Controls.GridView.ColumnSortDescriptor / ColumnGroupDescriptor).
using System.ComponentModel;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls.GridView
{
    /// <summary>Sorts by a column's UniqueName (its binding path).</summary>
    public class ColumnSortDescriptor : ISortDescriptor
    {
        public GridViewColumn Column { get; set; }

        public ListSortDirection SortDirection { get; set; }

        public string Member
        {
            get { return Column == null ? null : Column.UniqueName; }
        }
    }

    /// <summary>Groups by a column's UniqueName (its binding path).</summary>
    public class ColumnGroupDescriptor : IGroupDescriptor
    {
        public GridViewColumn Column { get; set; }

        public string Member
        {
            get { return Column == null ? null : Column.UniqueName; }
        }
    }
}
