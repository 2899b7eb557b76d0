// Stand-in for Telerik UI for WPF (not served): Telerik.Windows.Controls.RadAutoCompleteBox, here a WPF
// TextBox whose typed text is SearchText.
using System;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadAutoCompleteBox : TextBox
    {
        /// <summary>Raised when the typed text changes.</summary>
        public event EventHandler SearchTextChanged;

        public string SearchText
        {
            get { return Text; }
            set { Text = value; }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            var handler = SearchTextChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
