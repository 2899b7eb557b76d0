/*
 * Filters grid rows by one search text across many columns at once. It holds an OR composite with
 * one FilterDescriptor per searchable column and feeds the current text, converted to each
 * column's type, into all of them. Setting FilterValue updates those descriptors and raises
 * PropertyChanged. CreateFilterExpression then builds the combined expression from them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

namespace Controls.GridSearchBar
{
    public class CustomFilterDescriptor : FilterDescriptorBase
    {
        private readonly CompositeFilterDescriptor compositeFilterDescriptor;
        private string filterValue;

        public CustomFilterDescriptor(IEnumerable<GridViewColumn> columns)
            : base()
        {
            compositeFilterDescriptor = new CompositeFilterDescriptor();
            // Or means a row is kept when any one column matches the text.
            compositeFilterDescriptor.LogicalOperator = FilterCompositionLogicalOperator.Or;
            // The column set is fixed here; columns added to the grid later are not searched by
            // this instance.
            foreach (GridViewColumn column in columns)
            {
                // Columns with CanSearch unset count as searchable; only explicit false excludes
                // them. A column bound to no member has nothing to search.
                if (column.GetValue(Attach.GridViewHelper.CanSearchProperty) as bool? != false && column.IsVisible && column is GridViewBoundColumnBase)
                    compositeFilterDescriptor.FilterDescriptors.Add(this.CreateFilterForColumn(column as GridViewBoundColumnBase));
            }
        }

        public string FilterValue
        {
            get
            {
                return this.filterValue;
            }
            set
            {
                if (this.filterValue != value)
                {
                    this.filterValue = value;
                    this.UpdateCompositeFilterValues();
                    this.OnPropertyChanged("FilterValue");
                }
            }
        }

        protected override Expression CreateFilterExpression(ParameterExpression parameterExpression)
        {
            // An empty or null search lets every row through by returning a constant true.
            if (string.IsNullOrEmpty(this.FilterValue))
            {
                return CustomFilterDescriptor.TrueExpression;
            }
            // If building the composite expression throws, the filter also falls back to letting
            // every row through.
            try
            {
                return this.compositeFilterDescriptor.CreateFilterExpression(parameterExpression);
            }
            catch
            { }
            return CustomFilterDescriptor.TrueExpression;
        }

        private IFilterDescriptor CreateFilterForColumn(GridViewBoundColumnBase column)
        {
            FilterOperator filterOperatorForType = CustomFilterDescriptor.GetFilterOperatorForType(column.DataType);
            // UniqueName serves as the member path. The value starts as the current filterValue,
            // which is null at construction, until UpdateCompositeFilterValues sets it.
            FilterDescriptor filterDescriptor = new FilterDescriptor(column.UniqueName, filterOperatorForType, this.filterValue);
            filterDescriptor.MemberType = column.DataType;
            return filterDescriptor;
        }

        private static FilterOperator GetFilterOperatorForType(Type dataType)
        {
            // Text columns match on substring; every other type needs an exact match to the
            // converted value.
            if (dataType != typeof(string))
            {
                return FilterOperator.IsEqualTo;
            }
            return FilterOperator.Contains;
        }

        private void UpdateCompositeFilterValues()
        {
            foreach (FilterDescriptor current in this.compositeFilterDescriptor.FilterDescriptors)
            {
                if (current.Member != null)
                {
                    object value = CustomFilterDescriptor.DefaultValue(current.MemberType);
                    try
                    {
                        // The search text is converted with the current culture: "12" becomes 12
                        // on an int column, while "abc" fails there and the value becomes
                        // UnsetValue.
                        value = Convert.ChangeType(this.FilterValue, current.MemberType, CultureInfo.CurrentCulture);
                    }
                    catch
                    {
                        value = OperatorValueFilterDescriptorBase.UnsetValue;
                    }
                    // Columns whose type accepts a DateTime get a second attempt through
                    // DateTime.TryParse, which replaces the value only when it succeeds.
                    if (current.MemberType.IsAssignableFrom(typeof(DateTime)))
                    {
                        DateTime dateTime;
                        if (DateTime.TryParse(this.FilterValue, out dateTime))
                        {
                            value = dateTime;
                        }
                    }
                    // Enum columns are matched by display name; a non-null result from
                    // GetEnumByDisplayName replaces whatever the conversion produced.
                    if (current.MemberType.IsEnum)
                    {
                        var enumValue = AlreTraUtils.ExtensionFunction.GetEnumByDisplayName(current.MemberType, this.FilterValue);
                        if (enumValue != null)
                            value = enumValue;
                    }

                    current.Value = value;
                }
            }
        }

        private static object DefaultValue(Type type)
        {
            // Value types get their default instance; reference types and a null type get null.
            if (type != null && type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            return null;
        }

        private static readonly ConstantExpression TrueExpression = Expression.Constant(true);
    }
}
