// Stand-in for Telerik UI for WPF (not served): the columns of RadGridView (GridViewColumn,
// GridViewBoundColumnBase, GridViewDataColumn) and their collection, addressable by UniqueName.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using Telerik.Windows.Controls.GridView;

namespace Telerik.Windows.Controls
{
    public abstract class GridViewColumn : FrameworkContentElement
    {
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(object), typeof(GridViewColumn), new PropertyMetadata(null, onColumnPropertyChanged));

        public static readonly DependencyProperty IsVisibleProperty =
            DependencyProperty.Register("IsVisible", typeof(bool), typeof(GridViewColumn), new PropertyMetadata(true, onColumnPropertyChanged));

        public static readonly DependencyProperty DisplayIndexProperty =
            DependencyProperty.Register("DisplayIndex", typeof(int), typeof(GridViewColumn), new PropertyMetadata(-1, onDisplayIndexChanged));

        public static readonly DependencyProperty CellTemplateProperty =
            DependencyProperty.Register("CellTemplate", typeof(DataTemplate), typeof(GridViewColumn), new PropertyMetadata(null, onColumnPropertyChanged));

        /// <summary>The grid the column belongs to.</summary>
        internal GridViewDataControl DataControl { get; set; }

        /// <summary>The name the column is found by: a bound column's binding path.</summary>
        public abstract string UniqueName { get; }

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        /// <summary>The column's place among the grid's columns as shown; setting it moves the column there.</summary>
        public int DisplayIndex
        {
            get { return (int)GetValue(DisplayIndexProperty); }
            set { SetValue(DisplayIndexProperty, value); }
        }

        public DataTemplate CellTemplate
        {
            get { return (DataTemplate)GetValue(CellTemplateProperty); }
            set { SetValue(CellTemplateProperty, value); }
        }

        /// <summary>The WPF column that shows this one in the grid's view.</summary>
        internal virtual System.Windows.Controls.GridViewColumn CreateViewColumn()
        {
            return new System.Windows.Controls.GridViewColumn { Header = Header, CellTemplate = CellTemplate };
        }

        private static void onColumnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var column = (GridViewColumn)d;
            if (column.DataControl != null)
            {
                column.DataControl.OnColumnChanged(column);
            }
        }

        private static void onDisplayIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var column = (GridViewColumn)d;
            if (column.DataControl != null)
            {
                column.DataControl.Columns.MoveDisplay(column, (int)e.NewValue);
            }
        }
    }

    /// <summary>A column that shows a member of the item, given by DataMemberBinding.</summary>
    public abstract class GridViewBoundColumnBase : GridViewColumn
    {
        private Binding _dataMemberBinding;

        /// <summary>
        /// A plain property, as in Telerik: were it a DependencyProperty, XAML would turn
        /// DataMemberBinding="{Binding X}" into a binding of this property instead of storing the Binding.
        /// </summary>
        public Binding DataMemberBinding
        {
            get { return _dataMemberBinding; }
            set
            {
                _dataMemberBinding = value;
                if (DataControl != null)
                {
                    DataControl.OnColumnChanged(this);
                }
            }
        }

        public override string UniqueName
        {
            get { return MemberPath; }
        }

        /// <summary>
        /// The type of the member's values: found along the binding path from the grid's item type
        /// (or from its first item), object when neither tells.
        /// </summary>
        public Type DataType
        {
            get { return inferDataType() ?? typeof(object); }
        }

        /// <summary>
        /// The value the column shows for the item: its binding path read from the item, through the
        /// binding's converter and StringFormat where it has them.
        /// </summary>
        public object GetValueForItem(object item)
        {
            object value = ReadPath(item, MemberPath);
            var binding = DataMemberBinding;
            if (binding == null)
            {
                return value;
            }
            CultureInfo culture = binding.ConverterCulture ?? CultureInfo.CurrentCulture;
            if (binding.Converter != null)
            {
                value = binding.Converter.Convert(value, typeof(object), binding.ConverterParameter, culture);
            }
            if (!string.IsNullOrEmpty(binding.StringFormat) && value != null)
            {
                value = string.Format(culture, "{0:" + binding.StringFormat + "}", value);
            }
            return value;
        }

        internal string MemberPath
        {
            get
            {
                var binding = DataMemberBinding;
                return binding == null || binding.Path == null ? string.Empty : binding.Path.Path;
            }
        }

        internal override System.Windows.Controls.GridViewColumn CreateViewColumn()
        {
            var column = base.CreateViewColumn();
            if (column.CellTemplate == null)
            {
                column.DisplayMemberBinding = DataMemberBinding;
            }
            return column;
        }

        /// <summary>Reads a dotted property path ("VehicleBase.PlateNumber") from an object; null where a step is null or missing.</summary>
        internal static object ReadPath(object item, string path)
        {
            object value = item;
            if (string.IsNullOrEmpty(path) || path == ".")
            {
                return value;
            }
            foreach (string name in path.Split('.'))
            {
                if (value == null)
                {
                    return null;
                }
                PropertyInfo property = value.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                if (property == null)
                {
                    return null;
                }
                value = property.GetValue(value, null);
            }
            return value;
        }

        private Type inferDataType()
        {
            if (DataControl == null)
            {
                return null;
            }
            Type type = typeAlongPath(elementType(DataControl.SourceItems), MemberPath);
            if (type == null)
            {
                object first = DataControl.Items.Count > 0 ? DataControl.Items[0] : null;
                if (first != null)
                {
                    type = typeAlongPath(first.GetType(), MemberPath);
                }
            }
            return type;
        }

        private static Type elementType(IEnumerable source)
        {
            if (source == null)
            {
                return null;
            }
            Type enumerable = source.GetType().GetInterfaces().Concat(new[] { source.GetType() })
                .FirstOrDefault(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumerable == null ? null : enumerable.GetGenericArguments()[0];
        }

        private static Type typeAlongPath(Type type, string path)
        {
            if (type == null || type == typeof(object))
            {
                return null;
            }
            if (string.IsNullOrEmpty(path) || path == ".")
            {
                return type;
            }
            foreach (string name in path.Split('.'))
            {
                PropertyInfo property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                if (property == null)
                {
                    return null;
                }
                type = property.PropertyType;
            }
            return type;
        }
    }

    public class GridViewDataColumn : GridViewBoundColumnBase
    {
    }

    /// <summary>The columns of a grid; this[uniqueName] finds one by UniqueName (null when none has it).</summary>
    public class GridViewColumnCollection : ObservableCollection<GridViewColumn>
    {
        private readonly GridViewDataControl _owner;
        private bool _moving;

        internal GridViewColumnCollection(GridViewDataControl owner)
        {
            _owner = owner;
        }

        public GridViewColumn this[string uniqueName]
        {
            get { return this.FirstOrDefault(c => c.UniqueName == uniqueName); }
        }

        /// <summary>The columns in the order they are shown.</summary>
        internal IEnumerable<GridViewColumn> InDisplayOrder
        {
            get { return this.OrderBy(c => c.DisplayIndex); }
        }

        protected override void InsertItem(int index, GridViewColumn item)
        {
            item.DataControl = _owner;
            base.InsertItem(index, item);
            renumber(item.DisplayIndex >= 0 ? item : null, item.DisplayIndex);
        }

        /// <summary>Shows the column at the display index; the others keep their order around it.</summary>
        internal void MoveDisplay(GridViewColumn column, int displayIndex)
        {
            if (!_moving)
            {
                renumber(column, displayIndex);
            }
        }

        private void renumber(GridViewColumn moved, int displayIndex)
        {
            _moving = true;
            try
            {
                var order = this.Where(c => c != moved)
                    .OrderBy(c => c.DisplayIndex < 0 ? int.MaxValue : c.DisplayIndex)
                    .ThenBy(c => IndexOf(c))
                    .ToList();
                if (moved != null)
                {
                    order.Insert(Math.Max(0, Math.Min(order.Count, displayIndex)), moved);
                }
                for (int i = 0; i < order.Count; i++)
                {
                    order[i].DisplayIndex = i;
                }
            }
            finally
            {
                _moving = false;
            }
            _owner.OnColumnChanged(moved);
        }
    }
}
