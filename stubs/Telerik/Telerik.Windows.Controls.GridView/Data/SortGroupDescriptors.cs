// Stand-in for Telerik UI for WPF (not served): the sort and group descriptor collections of
// Telerik.Windows.Data, which RadGridView applies to its items.
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Telerik.Windows.Data
{
    public interface ISortDescriptor
    {
        /// <summary>The property path the items are sorted by.</summary>
        string Member { get; }

        ListSortDirection SortDirection { get; }
    }

    public interface IGroupDescriptor
    {
        /// <summary>The property path the items are grouped by.</summary>
        string Member { get; }
    }

    public class SortDescriptorCollection : ObservableCollection<ISortDescriptor>
    {
    }

    public class GroupDescriptorCollection : ObservableCollection<IGroupDescriptor>
    {
    }
}
