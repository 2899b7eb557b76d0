/*
 * Code-behind for a Telerik RadWindow that only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace EvdaVo.Views
{
    /// <summary>
    /// AboutView.xaml 的交互逻辑
    /// </summary>
    public partial class AboutView : RadWindow
    {
        public AboutView()
        {
            InitializeComponent();
        }
    }
}
