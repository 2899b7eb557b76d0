/*
 * Code-behind for the alarm screen's view; it only loads the layout defined in XAML.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using EvdaVo.ViewModels;

namespace EvdaVo.Views
{
    public partial class AlarmView : UserControl
    {
        public AlarmView()
        {
            this.InitializeComponent();
        }
    }
}
