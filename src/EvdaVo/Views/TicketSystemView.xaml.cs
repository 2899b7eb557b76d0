/*
 * Hosts a WebBrowserOverlay positioned over a placement element of this view. The overlay is
 * created on the first Loaded event; later loads only show it again, and unloads collapse it. The
 * handlers are attached only after awaiting Util.Delay(250), so Loaded events raised before that
 * wait ends are not handled.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using EvdaVo.Resources.Localization;
using Telerik.Windows.Controls;
using AlreTraUtils;
using AlreTraUI;

namespace EvdaVo.Views
{
    public partial class TicketSystemView : UserControl
    {
        private WebBrowserOverlay _webBrowserOverlay;

        public TicketSystemView()
        {
            this.InitializeComponent();
            delayInit();
        }

        private async void delayInit()
        {
            await Util.Delay(250);
            Loaded += TicketSystemView_Loaded;
            Unloaded += TicketSystemView_Unloaded;
        }

        private void TicketSystemView_Unloaded(object sender, RoutedEventArgs e)
        {
            if (null != _webBrowserOverlay)
            {
                _webBrowserOverlay.Visibility = Visibility.Collapsed;
            }
        }



        private void TicketSystemView_Loaded(object sender, RoutedEventArgs e)
        {
            if (null == _webBrowserOverlay)
            {
                _webBrowserOverlay = new WebBrowserOverlay(_webBrowserPlacementTarget);
                // Takes the second open window as MainWindow, which needs at least two windows
                // open or the index throws.
                System.Windows.Application.Current.MainWindow = System.Windows.Application.Current.Windows[1]; //设置主窗口为主界面
            }
            else
            {
                _webBrowserOverlay.Visibility = Visibility.Visible;
            }
        }

    }
}
