// Stand-in for Telerik UI for WPF (not served): Telerik.Windows.Controls.Office2013Palette, the colours of
// the Office 2013 theme.
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    public class Office2013Palette
    {
        private static readonly Office2013Palette _palette = new Office2013Palette();

        public static Office2013Palette Palette
        {
            get { return _palette; }
        }

        /// <summary>
        /// Every colour here starts as default(Color) and changes only when set, unlike Telerik's
        /// palette, whose colours start as the Office 2013 theme's.
        /// </summary>
        public Color AccentColor { get; set; }
        public Color AccentMainColor { get; set; }
        public Color MainColor { get; set; }
        public Color BasicColor { get; set; }
        public Color StrongColor { get; set; }
        public Color InvertedColor { get; set; }
        public Color EffectAccentLowColor { get; set; }
        public Color MediumLightColor { get; set; }
        public Color EffectAccentHighColor { get; set; }
        public Color EffectLowColor { get; set; }
        public Color EffectHighColor { get; set; }
        public Color LowLightMainColor { get; set; }
        public Color LowLightColor { get; set; }
        public Color LowDarkColor { get; set; }
        public Color MediumDarkColor { get; set; }
        public Color HighLightColor { get; set; }
        public Color HighDarkColor { get; set; }
    }
}
