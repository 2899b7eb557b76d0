// Stand-in for Caliburn.Micro 1.x (not served): hands action arguments on as the receiving parameter or
// property takes them (null becomes a value type's default).
using System;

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
            return value;
        }
    }
}
