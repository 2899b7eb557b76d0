/*
 * Code-behind for a user control that has no members of its own; its constructor only loads the
 * markup-defined content.
 */
using Caliburn.Micro;
using AlreTraCommon;
using AlreTraUI;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Controls
{
    public partial class ReportCtrl : UserControl
    {
        

        public ReportCtrl()
        {
            InitializeComponent();
        }
    }
}
