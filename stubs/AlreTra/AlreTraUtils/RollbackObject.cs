// Stand-in for the maker's AlreTraUtils library (not to be had): a snapshot of an object's
// public properties that can be restored, and a description of what changed since it was taken.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace AlreTraUtils
{
    public class RollbackObject
    {
        private readonly object _target;
        private readonly List<KeyValuePair<PropertyInfo, object>> _snapshot = new List<KeyValuePair<PropertyInfo, object>>();

        public RollbackObject(object target)
        {
            _target = target;
            var properties = target.GetType()
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0
                    && p.GetGetMethod() != null && p.GetSetMethod() != null);
            foreach (PropertyInfo property in properties)
            {
                _snapshot.Add(new KeyValuePair<PropertyInfo, object>(property, property.GetValue(target, null)));
            }
        }

        /// <summary>Sets every changed property back to its value at the snapshot.</summary>
        public void rollback()
        {
            foreach (var item in _snapshot)
            {
                if (!Equals(item.Key.GetValue(_target, null), item.Value))
                {
                    item.Key.SetValue(_target, item.Value, null);
                }
            }
        }

        /// <summary>
        /// One line per changed property, "名称: 旧值 -> 新值" (the property's display name when it
        /// has one); an empty string when nothing changed.
        /// </summary>
        public string GetChanges()
        {
            var builder = new StringBuilder();
            foreach (var item in _snapshot)
            {
                object current = item.Key.GetValue(_target, null);
                if (Equals(current, item.Value))
                {
                    continue;
                }
                if (builder.Length > 0)
                {
                    builder.AppendLine();
                }
                string name = ExtensionFunction.GetDisplayName(item.Key) ?? item.Key.Name;
                builder.Append(name).Append(": ").Append(format(item.Value)).Append(" -> ").Append(format(current));
            }
            return builder.ToString();
        }

        private static string format(object value)
        {
            if (value == null)
            {
                return "(空)";
            }
            Enum e = value as Enum;
            if (e != null)
            {
                return e.GetDisplayName();
            }
            return value.ToString();
        }
    }
}
