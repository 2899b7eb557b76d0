// Stand-in for Telerik UI for WPF (not served): the filter descriptors of Telerik.Windows.Data. Each builds a
// LINQ expression that tells whether an item passes; RadGridView shows only the items its descriptors accept.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Telerik.Windows.Data
{
    public interface IFilterDescriptor : INotifyPropertyChanged
    {
        /// <summary>A boolean expression over instance that is true when the item passes.</summary>
        Expression CreateFilterExpression(Expression instance);
    }

    public enum FilterOperator
    {
        IsEqualTo,
        Contains
    }

    public enum FilterCompositionLogicalOperator
    {
        And,
        Or
    }

    public abstract class FilterDescriptorBase : IFilterDescriptor
    {
        protected FilterDescriptorBase()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A parameter is handed to the protected overload; any other expression gets a lambda over a
        /// new parameter of its type, invoked on it.
        /// </summary>
        public Expression CreateFilterExpression(Expression instance)
        {
            var parameter = instance as ParameterExpression;
            if (parameter != null)
            {
                return CreateFilterExpression(parameter);
            }
            parameter = Expression.Parameter(instance.Type, "item");
            return Expression.Invoke(Expression.Lambda(CreateFilterExpression(parameter), parameter), instance);
        }

        /// <summary>The filter over the parameter; the base lets everything pass.</summary>
        protected virtual Expression CreateFilterExpression(ParameterExpression parameterExpression)
        {
            return Expression.Constant(true);
        }

        /// <summary>Whether the descriptor takes part in filtering; a composite leaves out inactive children.</summary>
        internal virtual bool IsActive
        {
            get { return true; }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    public abstract class OperatorValueFilterDescriptorBase : FilterDescriptorBase
    {
        /// <summary>A Value of UnsetValue makes the descriptor inactive: it filters nothing.</summary>
        public static readonly object UnsetValue = new object();

        private FilterOperator _operator;
        private object _value = UnsetValue;
        private bool _isCaseSensitive;

        public FilterOperator Operator
        {
            get { return _operator; }
            set
            {
                if (_operator != value)
                {
                    _operator = value;
                    OnPropertyChanged("Operator");
                }
            }
        }

        public object Value
        {
            get { return _value; }
            set
            {
                if (!Equals(_value, value))
                {
                    _value = value;
                    OnPropertyChanged("Value");
                }
            }
        }

        public bool IsCaseSensitive
        {
            get { return _isCaseSensitive; }
            set
            {
                if (_isCaseSensitive != value)
                {
                    _isCaseSensitive = value;
                    OnPropertyChanged("IsCaseSensitive");
                }
            }
        }

        internal override bool IsActive
        {
            get { return _value != UnsetValue; }
        }

        /// <summary>
        /// Contains: the member's text holds Value's text. IsEqualTo: strings equal (case as
        /// IsCaseSensitive says), anything else Object.Equals.
        /// </summary>
        internal Expression CreateComparison(Expression member)
        {
            StringComparison comparison = _isCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            if (_operator == FilterOperator.Contains)
            {
                string text = _value == null ? string.Empty : _value.ToString();
                Expression memberText = member.Type == typeof(string) ? member : Expression.Call(Expression.Convert(member, typeof(object)), typeof(object).GetMethod("ToString"));
                MethodInfo indexOf = typeof(string).GetMethod("IndexOf", new[] { typeof(string), typeof(StringComparison) });
                return Expression.AndAlso(
                    notNull(memberText),
                    Expression.GreaterThanOrEqual(
                        Expression.Call(memberText, indexOf, Expression.Constant(text), Expression.Constant(comparison)),
                        Expression.Constant(0)));
            }
            if (member.Type == typeof(string) && (_value == null || _value is string))
            {
                MethodInfo equals = typeof(string).GetMethod("Equals", new[] { typeof(string), typeof(string), typeof(StringComparison) });
                return Expression.Call(equals, member, Expression.Constant(_value, typeof(string)), Expression.Constant(comparison));
            }
            MethodInfo objectEquals = typeof(object).GetMethod("Equals", BindingFlags.Public | BindingFlags.Static);
            return Expression.Call(objectEquals, Expression.Convert(member, typeof(object)), Expression.Constant(_value, typeof(object)));
        }

        private static Expression notNull(Expression value)
        {
            if (value.Type.IsValueType && Nullable.GetUnderlyingType(value.Type) == null)
            {
                return Expression.Constant(true);
            }
            return Expression.NotEqual(value, Expression.Constant(null, value.Type));
        }
    }

    /// <summary>Compares the item's Member (a property path such as "VehicleBase.PlateNumber") with Value.</summary>
    public class FilterDescriptor : OperatorValueFilterDescriptorBase
    {
        private string _member;
        private Type _memberType;

        public FilterDescriptor()
        {
        }

        public FilterDescriptor(string member, FilterOperator filterOperator, object filterValue)
        {
            _member = member;
            Operator = filterOperator;
            Value = filterValue;
        }

        public string Member
        {
            get { return _member; }
            set
            {
                if (_member != value)
                {
                    _member = value;
                    OnPropertyChanged("Member");
                }
            }
        }

        /// <summary>The type of the member's values.</summary>
        public Type MemberType
        {
            get { return _memberType; }
            set
            {
                if (_memberType != value)
                {
                    _memberType = value;
                    OnPropertyChanged("MemberType");
                }
            }
        }

        /// <summary>
        /// item.A.B... ; where a step along the way is null the item does not pass (the comparison
        /// is guarded by null checks of every step before the last).
        /// </summary>
        protected override Expression CreateFilterExpression(ParameterExpression parameterExpression)
        {
            if (!IsActive)
            {
                return Expression.Constant(true);
            }
            Expression guard = null;
            Expression current = parameterExpression;
            string[] names = string.IsNullOrEmpty(_member) ? new string[0] : _member.Split('.');
            for (int i = 0; i < names.Length; i++)
            {
                if (!current.Type.IsValueType)
                {
                    Expression check = Expression.NotEqual(current, Expression.Constant(null, current.Type));
                    guard = guard == null ? check : Expression.AndAlso(guard, check);
                }
                current = Expression.PropertyOrField(current, names[i]);
            }
            Expression comparison = CreateComparison(current);
            return guard == null ? comparison : Expression.AndAlso(guard, comparison);
        }
    }

    /// <summary>Joins its active children with LogicalOperator; with none active every item passes.</summary>
    public class CompositeFilterDescriptor : FilterDescriptorBase
    {
        private readonly FilterDescriptorCollection _filterDescriptors = new FilterDescriptorCollection();
        private FilterCompositionLogicalOperator _logicalOperator;

        public CompositeFilterDescriptor()
        {
            _filterDescriptors.CollectionChanged += (s, e) => OnPropertyChanged("FilterDescriptors");
            _filterDescriptors.ItemChanged += (s, e) => OnPropertyChanged("FilterDescriptors");
        }

        public FilterCompositionLogicalOperator LogicalOperator
        {
            get { return _logicalOperator; }
            set
            {
                if (_logicalOperator != value)
                {
                    _logicalOperator = value;
                    OnPropertyChanged("LogicalOperator");
                }
            }
        }

        public FilterDescriptorCollection FilterDescriptors
        {
            get { return _filterDescriptors; }
        }

        internal override bool IsActive
        {
            get { return _filterDescriptors.Any(isActive); }
        }

        protected override Expression CreateFilterExpression(ParameterExpression parameterExpression)
        {
            Expression result = null;
            foreach (var descriptor in _filterDescriptors.Where(isActive))
            {
                Expression expression = descriptor.CreateFilterExpression(parameterExpression);
                if (result == null)
                {
                    result = expression;
                }
                else if (_logicalOperator == FilterCompositionLogicalOperator.And)
                {
                    result = Expression.AndAlso(result, expression);
                }
                else
                {
                    result = Expression.OrElse(result, expression);
                }
            }
            return result ?? Expression.Constant(true);
        }

        private static bool isActive(IFilterDescriptor descriptor)
        {
            var descriptorBase = descriptor as FilterDescriptorBase;
            return descriptorBase == null || descriptorBase.IsActive;
        }
    }

    /// <summary>Filter descriptors; ItemChanged tells when a property of one of them changes.</summary>
    public class FilterDescriptorCollection : ObservableCollection<IFilterDescriptor>
    {
        public event PropertyChangedEventHandler ItemChanged;

        protected override void InsertItem(int index, IFilterDescriptor item)
        {
            item.PropertyChanged += onItemChanged;
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, IFilterDescriptor item)
        {
            this[index].PropertyChanged -= onItemChanged;
            item.PropertyChanged += onItemChanged;
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].PropertyChanged -= onItemChanged;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
            {
                item.PropertyChanged -= onItemChanged;
            }
            base.ClearItems();
        }

        private void onItemChanged(object sender, PropertyChangedEventArgs e)
        {
            var handler = ItemChanged;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
    }
}
