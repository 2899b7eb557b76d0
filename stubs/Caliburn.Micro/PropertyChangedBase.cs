// Stand-in for Caliburn.Micro 1.x (not served): INotifyPropertyChanged base whose notifications are
// raised on the UI thread where one is known.
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Caliburn.Micro
{
    public class PropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the property the expression names, e.g. () => Name.
        /// </summary>
        public void NotifyOfPropertyChange<TProperty>(Expression<Func<TProperty>> property)
        {
            NotifyOfPropertyChange(GetMemberName(property.Body));
        }

        /// <summary>
        /// Raises PropertyChanged for the named property (empty or null: every property).
        /// </summary>
        public virtual void NotifyOfPropertyChange(string propertyName)
        {
            Execute.OnUIThread(() => OnPropertyChanged(new PropertyChangedEventArgs(propertyName)));
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private static string GetMemberName(Expression expression)
        {
            var unary = expression as UnaryExpression;
            if (unary != null)
            {
                expression = unary.Operand;
            }
            var member = expression as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("The expression must name a property, e.g. () => Name.");
            }
            return member.Member.Name;
        }
    }
}
