// Stand-in for the maker's Calinburn.MicroExtension (not to be had): message boxes on the window
// manager, in namespace Caliburn.Micro so that callers need no other using.
using System.Linq;
using System.Windows;

namespace Caliburn.Micro
{
    public static class WindowManagerExtensions
    {
        /// <summary>Shows message with an OK button.</summary>
        public static void Alert(this IWindowManager windowManager, string title, string message)
        {
            Execute.OnUIThread(() => MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Information));
        }

        /// <summary>Asks the question in message; onOk runs only when the user answers OK.</summary>
        public static void Confirm(this IWindowManager windowManager, string title, string message, System.Action onOk)
        {
            Execute.OnUIThread(() =>
            {
                var owner = Application.Current == null ? null : Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive);
                var answer = owner != null
                    ? MessageBox.Show(owner, message, title, MessageBoxButton.OKCancel, MessageBoxImage.Question)
                    : MessageBox.Show(message, title, MessageBoxButton.OKCancel, MessageBoxImage.Question);
                if (answer == MessageBoxResult.OK && onOk != null)
                {
                    onOk();
                }
            });
        }
    }
}
