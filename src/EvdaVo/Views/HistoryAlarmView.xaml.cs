/*
 * Code-behind for a Telerik RadWindow, with no logic beyond loading its XAML.
 */
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace EvdaVo.Views
{
    public partial class HistoryAlarmView : RadWindow
    {
        public HistoryAlarmView()
        {
            // Builds the controls declared in the XAML markup; without it the window is empty.
            InitializeComponent();
        }
    }
}
