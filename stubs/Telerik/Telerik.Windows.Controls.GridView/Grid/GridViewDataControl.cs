// Stand-in for Telerik UI for WPF (not served): Telerik.Windows.Controls.GridView.GridViewDataControl (the
// grid behind RadGridView), a WPF ListView whose view has a column for each visible grid column. It shows
// only the items its FilterDescriptors accept. The look-only settings the XAML gives are kept and unused.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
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
        private bool _viewMoving;

        static GridViewDataControl()
        {
            // The grid filters a view of its own, as Telerik's does: Items.Filter on a plain list would
            // filter the list's default view, which every other control showing that list shares.
            ItemsSourceProperty.OverrideMetadata(typeof(GridViewDataControl), new FrameworkPropertyMetadata(null, null, coerceItemsSource));
        }

        /// <summary>A list gets a view of the grid's own; the same list again keeps it (the rows and selection stay).</summary>
        private static object coerceItemsSource(DependencyObject d, object value)
        {
            if (!(value is IList) || value is ICollectionView)
            {
                return value;
            }
            var current = ((GridViewDataControl)d).ItemsSource as OwnView;
            return current != null && current.SourceCollection == value ? current : new OwnView((IList)value);
        }

        public GridViewDataControl()
        {
            _columns = new GridViewColumnCollection(this);
            _columns.CollectionChanged += (s, e) => rebuildView();
            _filterDescriptors.CollectionChanged += (s, e) => applyFilter();
            _filterDescriptors.ItemChanged += (s, e) => applyFilter();
            _view.Columns.CollectionChanged += onViewColumnsChanged;
            // An own view starts current on its first item; that must not select it.
            IsSynchronizedWithCurrentItem = false;
            View = _view;
        }

        /// <summary>The items as bound (ItemsSource holds the grid's own view of them).</summary>
        internal IEnumerable SourceItems
        {
            get
            {
                var view = ItemsSource as CollectionView;
                return view != null ? view.SourceCollection : ItemsSource;
            }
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
            IEnumerable source = filter ? (IEnumerable)Items : (SourceItems ?? Items.SourceCollection);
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
            var ownView = oldValue as OwnView;
            if (ownView != null)
            {
                // The view made for the old list no longer listens to it.
                ownView.DetachFromSourceCollection();
            }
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

        /// <summary>A column the user dragged elsewhere takes that place as its DisplayIndex (what the saved layout keeps).</summary>
        private void onViewColumnsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action != NotifyCollectionChangedAction.Move)
            {
                return;
            }
            var shown = _columns.InDisplayOrder.Where(c => c.IsVisible).ToList();
            _viewMoving = true;
            try
            {
                shown[e.OldStartingIndex].DisplayIndex = shown[e.NewStartingIndex].DisplayIndex;
            }
            finally
            {
                _viewMoving = false;
            }
        }

        private void rebuildView()
        {
            if (_viewMoving)
            {
                // The view already shows the new order.
                return;
            }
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

    /// <summary>The view a grid makes of a list bound to it.</summary>
    internal sealed class OwnView : ListCollectionView
    {
        public OwnView(IList list)
            : base(list)
        {
        }
    }

    /// <summary>The row that shows one item of a grid.</summary>
    public class GridViewRow : ListViewItem
    {
        /// <summary>A right-click is left to the grid (a list item would select itself and mark it handled).</summary>
        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
        }
    }
}
