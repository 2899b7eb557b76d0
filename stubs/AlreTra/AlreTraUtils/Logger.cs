// Stand-in for the maker's AlreTraCommon library (not to be had): error log, written to
// Logs\error.log beside the program (and the debug output); optionally shown to the user.
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace AlreTraCommon
{
    public static class Logger
    {
        private static readonly object _sync = new object();

        /// <summary>
        /// Logs message; with showMessage the user also sees it in a message box.
        /// </summary>
        public static void Error(string message, bool showMessage = false)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [ERROR] " + message;
            System.Diagnostics.Debug.WriteLine(line);
            try
            {
                string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
                lock (_sync)
                {
                    Directory.CreateDirectory(folder);
                    File.AppendAllText(Path.Combine(folder, "error.log"), line + Environment.NewLine);
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            if (showMessage)
            {
                show(message);
            }
        }

        // Kept apart so that PresentationFramework is only needed when a message is shown.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void show(string message)
        {
            var app = System.Windows.Application.Current;
            if (app == null)
            {
                return;
            }
            app.Dispatcher.BeginInvoke(new Action(() =>
                System.Windows.MessageBox.Show(message, "错误", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error)));
        }
    }
}
