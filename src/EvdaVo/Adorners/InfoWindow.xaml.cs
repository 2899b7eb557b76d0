/*
 * Info panel whose bindings read from the vehicle passed in as its data context.
 */
using EvdaVo.Models;
using System.Windows.Controls;

namespace EvdaVo.Adorners
{
    public partial class InfoWindow : UserControl
    {
        public InfoWindow(Vehicle vehicle)
        {
            InitializeComponent();
            this.DataContext = vehicle;
        }
    }
}
