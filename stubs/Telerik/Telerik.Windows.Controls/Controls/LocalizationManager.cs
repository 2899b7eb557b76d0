// Stand-in for Telerik UI for WPF (not served): Telerik.Windows.Controls.LocalizationManager, where the
// texts of the controls are looked up.
using System.Resources;

namespace Telerik.Windows.Controls
{
    public class LocalizationManager
    {
        private static LocalizationManager _manager = new LocalizationManager();

        /// <summary>The manager in use.</summary>
        public static LocalizationManager Manager
        {
            get { return _manager; }
            set { _manager = value ?? new LocalizationManager(); }
        }

        public ResourceManager ResourceManager { get; set; }
    }
}
