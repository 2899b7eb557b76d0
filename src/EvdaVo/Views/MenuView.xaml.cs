/*
 * Code-behind for the menu view; it only loads the XAML content.
 */
using System.Windows.Controls;

namespace EvdaVo.Views
{
    public partial class MenuView : UserControl
    {
        public MenuView()
        {
            InitializeComponent();
        }
    }
}
