/*
 * Code-behind for the dock view; it only loads the XAML content.
 */
using System.Windows.Controls;

namespace EvdaVo.Views
{
    public partial class DockView : UserControl
    {
        public DockView()
        {
            InitializeComponent();
        }
    }
}
