// Stand-in for Caliburn.Micro 1.x (not served): converts action arguments (and window settings) to the
// types the receiving parameter or property expects.
using System;
using System.ComponentModel;
using System.Globalization;

namespace Caliburn.Micro
{
    public static class MessageBinder
    {
        public static object CoerceValue(Type destinationType, object value)
        {
            if (value == null)
            {
                return destinationType.IsValueType && Nullable.GetUnderlyingType(destinationType) == null
                    ? Activator.CreateInstance(destinationType)
                    : null;
            }
            if (destinationType.IsInstanceOfType(value))
            {
                return value;
            }
            var targetType = Nullable.GetUnderlyingType(destinationType) ?? destinationType;
            if (targetType.IsEnum && value is string)
            {
                return Enum.Parse(targetType, (string)value, true);
            }
            var converter = TypeDescriptor.GetConverter(targetType);
            if (converter.CanConvertFrom(value.GetType()))
            {
                return converter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
            }
            var sourceConverter = TypeDescriptor.GetConverter(value.GetType());
            if (sourceConverter.CanConvertTo(targetType))
            {
                return sourceConverter.ConvertTo(null, CultureInfo.InvariantCulture, value, targetType);
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(targetType))
            {
                return Convert.ChangeType(value, targetType, CultureInfo.InvariantCulture);
            }
            return value;
        }
    }
}
