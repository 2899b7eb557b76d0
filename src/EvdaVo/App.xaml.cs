/*
 * Sets up application-wide UI settings and error reporting. The constructor points Telerik
 * localization at the Chinese resources before any control is created. On startup it lowers the
 * default animation frame rate, fills the Telerik Office2013 palette and subscribes two handlers
 * that report unhandled exceptions through the Caliburn.Micro window manager. All of this runs
 * before base.OnStartup raises the Startup event.
 */
using Caliburn.Micro;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls;

namespace EvdaVo
{
    public partial class App : Application
    {
        public App()
        {
            LocalizationManager.Manager = new LocalizationManager
            {
                ResourceManager = EvdaVo.Resources.Localization.Chinese.ResourceManager
            };
        }


        protected override void OnStartup(StartupEventArgs e)
        {
            // Overriding the Timeline default to 30 affects every animation that doesn't set its
            // own DesiredFrameRate.
            Timeline.DesiredFrameRateProperty.OverrideMetadata(
                 typeof(Timeline), new FrameworkPropertyMetadata { DefaultValue = 30 });
            // These two accent colors feed AccentColor and AccentMainColor below. The palette is
            // filled before base.OnStartup, so anything done by Startup handlers sees the finished
            // palette.
            var accentHighColor = "#FF642FD1";
            var accentUnselectedColor = "#FF8D54E4";


            Telerik.Windows.Controls.Office2013Palette.Palette.AccentColor = (Color)ColorConverter.ConvertFromString(accentUnselectedColor);
            Telerik.Windows.Controls.Office2013Palette.Palette.AccentMainColor = (Color)ColorConverter.ConvertFromString(accentHighColor);
            Telerik.Windows.Controls.Office2013Palette.Palette.MainColor = (Color)ColorConverter.ConvertFromString("#fff");
            Telerik.Windows.Controls.Office2013Palette.Palette.BasicColor = (Color)ColorConverter.ConvertFromString("#FFFDFDFD");
            Telerik.Windows.Controls.Office2013Palette.Palette.StrongColor = (Color)ColorConverter.ConvertFromString("#FF767676");
            Telerik.Windows.Controls.Office2013Palette.Palette.InvertedColor = (Color)ColorConverter.ConvertFromString("#FF494949");
            Telerik.Windows.Controls.Office2013Palette.Palette.EffectAccentLowColor = (Color)ColorConverter.ConvertFromString("#335500C6");
            Telerik.Windows.Controls.Office2013Palette.Palette.MediumLightColor = (Color)ColorConverter.ConvertFromString("#e1e1e1");
            Telerik.Windows.Controls.Office2013Palette.Palette.EffectAccentHighColor = (Color)ColorConverter.ConvertFromString("#7F8334D3");
            Telerik.Windows.Controls.Office2013Palette.Palette.EffectLowColor = (Color)ColorConverter.ConvertFromString("#33FFFFFF");
            Telerik.Windows.Controls.Office2013Palette.Palette.EffectHighColor = (Color)ColorConverter.ConvertFromString("#33000000");
            Telerik.Windows.Controls.Office2013Palette.Palette.LowLightMainColor = (Color)ColorConverter.ConvertFromString("#FFF1F1F1");
            Telerik.Windows.Controls.Office2013Palette.Palette.LowLightColor = (Color)ColorConverter.ConvertFromString("#FFF1F1F1");
            Telerik.Windows.Controls.Office2013Palette.Palette.LowDarkColor = (Color)ColorConverter.ConvertFromString("#FFFFFFFF");
            Telerik.Windows.Controls.Office2013Palette.Palette.MediumDarkColor = (Color)ColorConverter.ConvertFromString("#FFC6C6C6");
            Telerik.Windows.Controls.Office2013Palette.Palette.HighLightColor = (Color)ColorConverter.ConvertFromString("#FFD4D4D4");
            Telerik.Windows.Controls.Office2013Palette.Palette.HighDarkColor = (Color)ColorConverter.ConvertFromString("#FFABABAB");

            // This handler covers exceptions from any thread but can only report them; it cannot
            // keep the process alive.
            AppDomain.CurrentDomain.UnhandledException +=
                new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            // This handler covers exceptions raised on the UI dispatcher and, unlike the domain
            // handler, can mark them handled so the app keeps running.
            Application.Current.DispatcherUnhandledException +=
              new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(Application_DispatcherUnhandledException);
            base.OnStartup(e);
        }

        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // String concatenation appends the exception's ToString text, stack trace included, to
            // the message.
            IoC.Get<IWindowManager>().Alert("系统错误", "我们很抱歉，当前应用程序遇到一些问题.请联系研发部" + e.Exception);
            //将其设置为true以防止引发进一步的异常。
            e.Handled = true;
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // The window manager is resolved through IoC at the moment of failure, so this report
            // depends on the Caliburn.Micro container being available then.
            IoC.Get<IWindowManager>().Alert("系统错误", "我们很抱歉，当前应用程序遇到一些问题.请联系研发部" + e.ExceptionObject);
           
        }
    }
}
