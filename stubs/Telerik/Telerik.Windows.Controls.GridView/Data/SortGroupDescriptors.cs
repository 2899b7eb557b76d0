// Stand-in for Telerik UI for WPF (not served): the sort and group descriptor collections of
// Telerik.Windows.Data, which RadGridView keeps (nothing here adds one: the grids show no group panel and
// sort no column).
using System.Collections.ObjectModel;

namespace Telerik.Windows.Data
{
    public interface ISortDescriptor
    {
    }

    public interface IGroupDescriptor
    {
    }

    public class SortDescriptorCollection : ObservableCollection<ISortDescriptor>
    {
    }

    public class GroupDescriptorCollection : ObservableCollection<IGroupDescriptor>
    {
    }
}
