/*
 * Code-behind for the status bar view; it only loads the XAML content.
 */
using System.Windows.Controls;

namespace EvdaVo.Views
{
    public partial class StatusBarView : UserControl
    {
        public StatusBarView()
        {
            InitializeComponent();
        }
    }
}
