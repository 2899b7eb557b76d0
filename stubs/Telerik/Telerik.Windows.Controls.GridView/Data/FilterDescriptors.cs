// Stand-in for Telerik UI for WPF (not served): the filter descriptors of Telerik.Windows.Data. Each builds a
// LINQ expression that tells whether an item passes; RadGridView shows only the items its descriptors accept.
using System;
using System.Collections.ObjectModel;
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
        Or
    }

    public abstract class FilterDescriptorBase : IFilterDescriptor
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>instance is the item parameter (the grid and the composite hand on theirs).</summary>
        public Expression CreateFilterExpression(Expression instance)
        {
            return CreateFilterExpression((ParameterExpression)instance);
        }

        /// <summary>The filter over the parameter.</summary>
        protected abstract Expression CreateFilterExpression(ParameterExpression parameterExpression);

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

        internal override bool IsActive
        {
            get { return _value != UnsetValue; }
        }

        /// <summary>
        /// Contains (string members): the member's text holds Value's text, ignoring case.
        /// IsEqualTo: Object.Equals.
        /// </summary>
        internal Expression CreateComparison(Expression member)
        {
            if (_operator == FilterOperator.Contains)
            {
                string text = _value == null ? string.Empty : _value.ToString();
                MethodInfo indexOf = typeof(string).GetMethod("IndexOf", new[] { typeof(string), typeof(StringComparison) });
                return Expression.AndAlso(
                    Expression.NotEqual(member, Expression.Constant(null, member.Type)),
                    Expression.GreaterThanOrEqual(
                        Expression.Call(member, indexOf, Expression.Constant(text), Expression.Constant(StringComparison.OrdinalIgnoreCase)),
                        Expression.Constant(0)));
            }
            MethodInfo objectEquals = typeof(object).GetMethod("Equals", BindingFlags.Public | BindingFlags.Static);
            return Expression.Call(objectEquals, Expression.Convert(member, typeof(object)), Expression.Constant(_value, typeof(object)));
        }
    }

    /// <summary>Compares the item's Member (a property path such as "VehicleBase.PlateNumber") with Value.</summary>
    public class FilterDescriptor : OperatorValueFilterDescriptorBase
    {
        private readonly string _member;
        private Type _memberType;

        public FilterDescriptor(string member, FilterOperator filterOperator, object filterValue)
        {
            _member = member;
            Operator = filterOperator;
            Value = filterValue;
        }

        public string Member
        {
            get { return _member; }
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

    /// <summary>Joins its active children with Or; with none active every item passes.</summary>
    public class CompositeFilterDescriptor : FilterDescriptorBase
    {
        private readonly FilterDescriptorCollection _filterDescriptors = new FilterDescriptorCollection();

        public FilterCompositionLogicalOperator LogicalOperator { get; set; }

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
                result = result == null ? expression : Expression.OrElse(result, expression);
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
