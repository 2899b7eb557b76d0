// Stand-in for Telerik UI for WPF (not served): Telerik.Windows.Controls.RadAutoCompleteBox, here a WPF
// TextBox whose typed text is SearchText. Given an ItemsSource it is a single-selection picker: the items
// its FilteringBehavior finds for the typed text drop down in a list, a click picks one as SelectedItem,
// and editing the text clears the pick. Without an ItemsSource it is a plain search box.
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Telerik.Windows.Controls
{
    public enum AutoCompleteSelectionMode
    {
        Single
    }

    public class RadAutoCompleteBox : TextBox
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(RadAutoCompleteBox));

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(RadAutoCompleteBox), new PropertyMetadata(null, onSelectedItemChanged));

        private readonly ListBox _dropDown = new ListBox();
        private readonly Popup _popup;
        private bool _showingPick;

        public RadAutoCompleteBox()
        {
            _popup = new Popup { PlacementTarget = this, Placement = PlacementMode.Bottom, StaysOpen = false, Child = _dropDown };
            _dropDown.SelectionChanged += (s, e) =>
            {
                object picked = _dropDown.SelectedItem;
                if (picked != null)
                {
                    _popup.IsOpen = false;
                    _dropDown.ItemsSource = null;
                    SetCurrentValue(SelectedItemProperty, picked);
                }
            };
        }

        /// <summary>Raised when the typed text changes.</summary>
        public event EventHandler SearchTextChanged;

        public string SearchText
        {
            get { return Text; }
            set { Text = value; }
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>The picked item; while one is picked the box shows its TextSearchPath text.</summary>
        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        /// <summary>The path of what the drop-down shows of each item.</summary>
        public string DisplayMemberPath { get; set; }

        /// <summary>The path of an item's text: handed to the FilteringBehavior, and shown in the box once picked.</summary>
        public string TextSearchPath { get; set; }

        public AutoCompleteSelectionMode SelectionMode { get; set; }

        public FilteringBehavior FilteringBehavior { get; set; }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            var handler = SearchTextChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
            if (ItemsSource == null || _showingPick)
            {
                return;
            }
            SetCurrentValue(SelectedItemProperty, null);
            if (string.IsNullOrEmpty(Text))
            {
                _popup.IsOpen = false;
                return;
            }
            IList items = ItemsSource as IList ?? ItemsSource.Cast<object>().ToList();
            // The picked items are left out: none, as the edit has just cleared the pick.
            _dropDown.DisplayMemberPath = DisplayMemberPath;
            _dropDown.ItemsSource = FilteringBehavior.FindMatchingItems(Text, items, new object[0], TextSearchPath, TextSearchMode.Contains).ToList();
            _popup.IsOpen = _dropDown.Items.Count > 0;
        }

        private static void onSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (RadAutoCompleteBox)d;
            if (e.NewValue == null)
            {
                return;
            }
            // The item's text, read along TextSearchPath as a binding would.
            var reader = new TextBlock();
            reader.SetBinding(TextBlock.TextProperty, new Binding(box.TextSearchPath ?? "") { Source = e.NewValue });
            box._showingPick = true;
            try
            {
                box.Text = reader.Text;
            }
            finally
            {
                box._showingPick = false;
            }
        }
    }
}
