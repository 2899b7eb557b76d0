// Stand-in for Telerik UI for WPF (not served): Telerik.Windows.Controls.Map.LocationCollection, an observable list of locations.
using System.Collections.ObjectModel;

namespace Telerik.Windows.Controls.Map
{
    public class LocationCollection : ObservableCollection<Location>
    {
    }
}
