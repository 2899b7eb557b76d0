// Stand-in for the maker's AlreTraUI library (not to be had): a web page shown over a placement
// element. A WebBrowser cannot be drawn inside WPF content, so it lives in a borderless window
// owned by the element's window, kept over the element as either moves or resizes. The page is
// App.config "ticketSystemURL" (a path relative to the program folder).
using System;
using System.Configuration;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AlreTraUI
{
    public class WebBrowserOverlay : Window
    {
        private readonly FrameworkElement _placementTarget;
        private readonly WebBrowser _webBrowser = new WebBrowser();

        public WebBrowserOverlay(FrameworkElement placementTarget)
        {
            _placementTarget = placementTarget;
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            ShowActivated = false;
            Content = _webBrowser;

            Window owner = GetWindow(placementTarget);
            if (owner != null)
            {
                Owner = owner;
                owner.LocationChanged += (s, e) => follow();
                owner.SizeChanged += (s, e) => follow();
            }
            placementTarget.SizeChanged += (s, e) => follow();
            placementTarget.LayoutUpdated += (s, e) => follow();

            _webBrowser.Navigate(PageAddress());
            Show();
            follow();
        }

        /// <summary>The address of App.config "ticketSystemURL".</summary>
        private static Uri PageAddress()
        {
            return new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["ticketSystemURL"]));
        }

        /// <summary>Puts the window over the placement target (in device-independent units).</summary>
        private void follow()
        {
            var source = PresentationSource.FromVisual(_placementTarget);
            if (source == null || source.CompositionTarget == null)
            {
                return;
            }
            Matrix fromDevice = source.CompositionTarget.TransformFromDevice;
            Point topLeft = fromDevice.Transform(_placementTarget.PointToScreen(new Point(0, 0)));
            if (Left != topLeft.X) Left = topLeft.X;
            if (Top != topLeft.Y) Top = topLeft.Y;
            double width = Math.Max(0, _placementTarget.ActualWidth);
            double height = Math.Max(0, _placementTarget.ActualHeight);
            if (Width != width) Width = width;
            if (Height != height) Height = height;
        }
    }
}
