// Stand-in for Telerik UI for WPF (not served): Telerik.Windows.Controls.GridView.GridViewDataControl (the
// grid behind RadGridView), a WPF ListView whose view has a column for each visible grid column. It shows
// only the items its FilterDescriptors accept. The look-only settings the XAML gives are kept and unused.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Expression = System.Linq.Expressions.Expression;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls.GridView
{
    public enum GridViewSelectionUnit
    {
        FullRow
    }

    public class GridViewDataControl : ListView
    {
        private readonly GridViewColumnCollection _columns;
        private readonly FilterDescriptorCollection _filterDescriptors = new FilterDescriptorCollection();
        private readonly SortDescriptorCollection _sortDescriptors = new SortDescriptorCollection();
        private readonly GroupDescriptorCollection _groupDescriptors = new GroupDescriptorCollection();
        private readonly Dictionary<Type, Func<object, bool>> _filters = new Dictionary<Type, Func<object, bool>>();
        private readonly System.Windows.Controls.GridView _view = new System.Windows.Controls.GridView();

        public GridViewDataControl()
        {
            _columns = new GridViewColumnCollection(this);
            _columns.CollectionChanged += (s, e) => rebuildView();
            _filterDescriptors.CollectionChanged += (s, e) => applyFilter();
            _filterDescriptors.ItemChanged += (s, e) => applyFilter();
            View = _view;
        }

        public GridViewColumnCollection Columns
        {
            get { return _columns; }
        }

        public FilterDescriptorCollection FilterDescriptors
        {
            get { return _filterDescriptors; }
        }

        public SortDescriptorCollection SortDescriptors
        {
            get { return _sortDescriptors; }
        }

        public GroupDescriptorCollection GroupDescriptors
        {
            get { return _groupDescriptors; }
        }

        public bool IsGrouping
        {
            get { return _groupDescriptors.Count > 0; }
        }

        public bool ShowGroupPanel { get; set; }

        public bool IsReadOnly { get; set; }

        public bool CanUserFreezeColumns { get; set; }

        public bool CanUserResizeColumns { get; set; }

        public Visibility RowIndicatorVisibility { get; set; }

        public bool AutoGenerateColumns { get; set; }

        public GridViewSelectionUnit SelectionUnit { get; set; }

        /// <summary>The style of the rows (GridViewRow).</summary>
        public Style RowStyle
        {
            get { return ItemContainerStyle; }
            set { ItemContainerStyle = value; }
        }

        /// <summary>Scrolls the item at the index (of the items shown) into view; an index outside them does nothing.</summary>
        public void BringIndexIntoView(int index)
        {
            if (index >= 0 && index < Items.Count)
            {
                ScrollIntoView(Items[index]);
            }
        }

        /// <summary>Filters the items again (after their values changed).</summary>
        public void Rebind()
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(Rebind));
                return;
            }
            Items.Refresh();
        }

        /// <summary>
        /// The distinct values the column shows over the items (only those that pass the filters
        /// when filter is true), in ascending order where they compare.
        /// </summary>
        public IEnumerable GetDistinctValues(GridViewColumn column, bool filter)
        {
            var bound = column as GridViewBoundColumnBase;
            if (bound == null)
            {
                return new object[0];
            }
            IEnumerable source = filter ? (IEnumerable)Items : (ItemsSource ?? Items.SourceCollection);
            var values = source.Cast<object>().Select(bound.GetValueForItem).Distinct().ToList();
            var types = values.Where(v => v != null).Select(v => v.GetType()).Distinct().ToList();
            if (types.Count == 1 && typeof(IComparable).IsAssignableFrom(types[0]))
            {
                values = values.OrderBy(v => v, Comparer<object>.Default).ToList();
            }
            return values;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new GridViewRow();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is GridViewRow;
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            // The new items get the grid's filters (a grid with none leaves the view as it is).
            if (_filterDescriptors.Count > 0)
            {
                applyFilter();
            }
        }

        /// <summary>Called when a column changes what or where it shows.</summary>
        internal void OnColumnChanged(GridViewColumn column)
        {
            rebuildView();
        }

        private void rebuildView()
        {
            _view.Columns.Clear();
            foreach (var column in _columns.InDisplayOrder.Where(c => c.IsVisible))
            {
                _view.Columns.Add(column.CreateViewColumn());
            }
        }

        /// <summary>Items pass when every filter descriptor's expression is true for them.</summary>
        private void applyFilter()
        {
            _filters.Clear();
            if (_filterDescriptors.Count == 0)
            {
                if (Items.Filter != null)
                {
                    Items.Filter = null;
                }
            }
            else
            {
                Items.Filter = passes;
            }
        }

        private bool passes(object item)
        {
            if (item == null)
            {
                return true;
            }
            Type type = item.GetType();
            Func<object, bool> filter;
            if (!_filters.TryGetValue(type, out filter))
            {
                filter = compileFilter(type);
                _filters.Add(type, filter);
            }
            return filter(item);
        }

        private Func<object, bool> compileFilter(Type type)
        {
            ParameterExpression parameter = Expression.Parameter(type, "item");
            Expression body = null;
            foreach (var descriptor in _filterDescriptors)
            {
                Expression expression = descriptor.CreateFilterExpression(parameter);
                body = body == null ? expression : Expression.AndAlso(body, expression);
            }
            ParameterExpression instance = Expression.Parameter(typeof(object), "instance");
            var lambda = Expression.Lambda<Func<object, bool>>(
                Expression.Invoke(Expression.Lambda(body, parameter), Expression.Convert(instance, type)), instance);
            return lambda.Compile();
        }
    }

    /// <summary>The row that shows one item of a grid.</summary>
    public class GridViewRow : ListViewItem
    {
    }
}
