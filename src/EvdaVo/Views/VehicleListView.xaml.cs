/*
 * Code-behind for the vehicle list. The clear-filter button empties the search bar and removes
 * every grouping, filter and sort descriptor from the grid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace EvdaVo.Views
{
    /// <summary>
    /// VehicleListView.xaml 的交互逻辑
    /// </summary>
    public partial class VehicleListView : UserControl
    {
        public VehicleListView()
        {
            InitializeComponent();
        }

        private void ClearFilter_Click(object sender, RoutedEventArgs e)
        {
            searchBar.Clear();

            grid.GroupDescriptors.Clear();
            grid.FilterDescriptors.Clear();
            grid.SortDescriptors.Clear();
        }
    }
}
