// Stand-in for Telerik UI for WPF (not served): Telerik.Windows.Controls.RadAutoCompleteBox, here a WPF
// TextBox whose typed text is SearchText.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadAutoCompleteBox : TextBox
    {
        public static readonly DependencyProperty SearchTextProperty =
            DependencyProperty.Register("SearchText", typeof(string), typeof(RadAutoCompleteBox),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, onSearchTextChanged));

        /// <summary>Raised when the typed text changes.</summary>
        public event EventHandler SearchTextChanged;

        public string SearchText
        {
            get { return (string)GetValue(SearchTextProperty); }
            set { SetValue(SearchTextProperty, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            SearchText = Text ?? string.Empty;
        }

        private static void onSearchTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (RadAutoCompleteBox)d;
            string text = (string)e.NewValue ?? string.Empty;
            if (box.Text != text)
            {
                box.Text = text;
            }
            var handler = box.SearchTextChanged;
            if (handler != null)
            {
                handler(box, EventArgs.Empty);
            }
        }
    }
}
