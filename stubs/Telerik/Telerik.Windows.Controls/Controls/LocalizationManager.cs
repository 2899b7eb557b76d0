// Stand-in for Telerik UI for WPF (not served): Telerik.Windows.Controls.LocalizationManager, where the
// texts of the controls are looked up.
using System.Resources;

namespace Telerik.Windows.Controls
{
    public class LocalizationManager
    {
        /// <summary>The manager in use.</summary>
        public static LocalizationManager Manager { get; set; }

        public ResourceManager ResourceManager { get; set; }
    }
}
