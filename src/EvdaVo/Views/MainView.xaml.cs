/*
 * Code-behind for the main Telerik window; it only loads the XAML content.
 */
using Telerik.Windows.Controls;

namespace EvdaVo.Views
{
    public partial class MainView : RadWindow
    {
        public MainView()
        {
            InitializeComponent();
        }
    }
}
