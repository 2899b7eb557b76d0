// Stand-in for the maker's AlreTraUtils library (not to be had): display names of enum members
// and types, taken from DescriptionAttribute; without one, the member's or type's own name.
using System;
using System.ComponentModel;
using System.Reflection;

namespace AlreTraUtils
{
    public static class ExtensionFunction
    {
        /// <summary>The display name of an enum member (its name when it has none).</summary>
        public static string GetDisplayName(this Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString(), BindingFlags.Public | BindingFlags.Static);
            if (field == null)
            {
                // A combination of flags or a value no member has.
                return value.ToString();
            }
            return GetDisplayName(field) ?? field.Name;
        }

        /// <summary>The display name of obj's type (the type name when it has none).</summary>
        public static string GetDisplayName(object obj)
        {
            Type type = obj.GetType();
            return GetDisplayName(type) ?? type.Name;
        }

        /// <summary>
        /// The member of enumType whose display name (its name when it has none) is displayName;
        /// null when none is.
        /// </summary>
        public static object GetEnumByDisplayName(Type enumType, string displayName)
        {
            string text = displayName.Trim();
            foreach (FieldInfo field in enumType.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (string.Equals(GetDisplayName(field) ?? field.Name, text, StringComparison.Ordinal))
                {
                    return field.GetValue(null);
                }
            }
            return null;
        }

        /// <summary>The display name a member carries in an attribute; null when it has none.</summary>
        internal static string GetDisplayName(MemberInfo member)
        {
            var description = member.GetCustomAttribute<DescriptionAttribute>(false);
            if (description != null && !string.IsNullOrEmpty(description.Description))
            {
                return description.Description;
            }
            return null;
        }
    }
}
