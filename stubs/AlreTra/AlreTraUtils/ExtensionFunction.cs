// Stand-in for the maker's AlreTraUtils library (not to be had): display names of enum members
// and types, taken from DescriptionAttribute, DisplayAttribute or DisplayNameAttribute; without
// one, the member's or type's own name.
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace AlreTraUtils
{
    public static class ExtensionFunction
    {
        /// <summary>The display name of an enum member (its name when it has none).</summary>
        public static string GetDisplayName(this Enum value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            FieldInfo field = value.GetType().GetField(value.ToString(), BindingFlags.Public | BindingFlags.Static);
            if (field == null)
            {
                // A combination of flags or a value no member has.
                return value.ToString();
            }
            return GetDisplayName(field) ?? field.Name;
        }

        /// <summary>
        /// The display name of obj: an enum member's, otherwise its type's (the type name when it
        /// has none).
        /// </summary>
        public static string GetDisplayName(object obj)
        {
            if (obj == null)
            {
                return string.Empty;
            }
            Enum e = obj as Enum;
            if (e != null)
            {
                return GetDisplayName(e);
            }
            Type type = obj as Type ?? obj.GetType();
            return GetDisplayName(type) ?? type.Name;
        }

        /// <summary>
        /// The member of enumType whose display name (or name) is displayName; null when none is.
        /// </summary>
        public static object GetEnumByDisplayName(Type enumType, string displayName)
        {
            if (enumType == null || displayName == null)
            {
                return null;
            }
            Type type = Nullable.GetUnderlyingType(enumType) ?? enumType;
            if (!type.IsEnum)
            {
                return null;
            }
            string text = displayName.Trim();
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (string.Equals(GetDisplayName(field), text, StringComparison.Ordinal))
                {
                    return field.GetValue(null);
                }
            }
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (string.Equals(field.Name, text, StringComparison.OrdinalIgnoreCase))
                {
                    return field.GetValue(null);
                }
            }
            return null;
        }

        /// <summary>The display name a member carries in an attribute; null when it has none.</summary>
        internal static string GetDisplayName(MemberInfo member)
        {
            var display = member.GetCustomAttribute<DisplayAttribute>(false);
            if (display != null && !string.IsNullOrEmpty(display.GetName()))
            {
                return display.GetName();
            }
            var description = member.GetCustomAttribute<DescriptionAttribute>(false);
            if (description != null && !string.IsNullOrEmpty(description.Description))
            {
                return description.Description;
            }
            var displayName = member.GetCustomAttribute<DisplayNameAttribute>(false);
            if (displayName != null && !string.IsNullOrEmpty(displayName.DisplayName))
            {
                return displayName.DisplayName;
            }
            return null;
        }
    }
}
