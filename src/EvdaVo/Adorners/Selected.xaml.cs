/*
 * Code-behind that only loads its XAML-defined content; it has no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace EvdaVo.Adorners
{
    public partial class Selected : UserControl
    {
        public Selected()
        {
            InitializeComponent();
        }
    }
}
