/*
 * Code-behind for the login window, a Telerik RadWindow; it only loads its XAML layout.
 */
using Caliburn.Micro;
using EvdaVo.ViewModels;
using System.Windows;
using AlreTraServiceSystem.DomainModel;
using ClientServer;
using Telerik.Windows.Controls;

namespace EvdaVo.Views
{
    public partial class LoginView : RadWindow
    {
        public LoginView()
        {
            InitializeComponent();
        }
    }
}
