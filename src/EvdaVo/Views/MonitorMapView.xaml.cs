/*
 * Code-behind for the map view; it only loads the layout defined in its XAML.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace EvdaVo.Views
{
    public partial class MonitorMapView : UserControl
    {

        public MonitorMapView()
        {
            this.InitializeComponent();
        }

    }
}
