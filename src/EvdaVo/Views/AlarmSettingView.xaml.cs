/*
 * Code-behind for a Telerik RadWindow whose constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace EvdaVo.Views
{
    public partial class AlarmSettingView : Telerik.Windows.Controls.RadWindow
    {
        public AlarmSettingView()
        {
            InitializeComponent();
        }
    }
}
