/*
 * Connects a search box to a Telerik grid. Enter runs search, which adds the shared
 * CustomFilterDescriptor to the grid's filters once and sets its text. Emptying the box clears all
 * of the grid's filters.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Controls
{
    public partial class GridViewSearchBar : UserControl
    {
        public GridViewSearchBar()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty GridViewDataControlProperty = DependencyProperty.Register("GridViewDataControl", typeof(GridViewDataControl), typeof(GridViewSearchBar), new PropertyMetadata(null));
        public GridViewDataControl GridViewDataControl
        {
            get { return (GridViewDataControl)GetValue(GridViewDataControlProperty); }
            set { SetValue(GridViewDataControlProperty, value); }
        }

        private Controls.GridSearchBar.CustomFilterDescriptor _customFilterDescriptor;
        /// <summary>
        /// Built on first read from the grid's columns as they are at that moment, so it needs
        /// GridViewDataControl set when first read and does not pick up later column changes.
        /// </summary>
        public GridSearchBar.CustomFilterDescriptor CustomFilterDescriptor
        {
            get
            {
                if (_customFilterDescriptor == null)
                {
                    _customFilterDescriptor = new GridSearchBar.CustomFilterDescriptor((GridViewDataControl.Columns.OfType<Telerik.Windows.Controls.GridViewColumn>()));
                }
                return _customFilterDescriptor;
            }
        }

        private void autoCompleteBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                search(null, null);
            }
        }

        private void autoCompleteBox_SearchTextChanged(object sender, EventArgs e)
        {
            if (GridViewDataControl != null && string.IsNullOrEmpty(autoCompleteBox.SearchText))
            {
                // This removes every filter on the grid, the search descriptor included, which is
                // why search checks Contains and adds the descriptor again.
                GridViewDataControl.FilterDescriptors.Clear();
            }
        }

        private void search(object sender, RoutedEventArgs e)
        {
            if (GridViewDataControl == null)
                return;
            // The search filter is added once, beside any filter the grid already has.
            if (!GridViewDataControl.FilterDescriptors.Contains(CustomFilterDescriptor))
                GridViewDataControl.FilterDescriptors.Add(CustomFilterDescriptor);
            // The trimmed text is applied; searching the same text again changes nothing, since
            // FilterValue ignores an unchanged value.
            CustomFilterDescriptor.FilterValue = autoCompleteBox.SearchText.Trim();
        }

        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            // Only the box text is emptied here; the grid's filters are cleared by the empty-text
            // branch of autoCompleteBox_SearchTextChanged.
            autoCompleteBox.SearchText = "";
        }

        public void Clear()
        {
            Clear_Click(null, null);
        }
    }
}
