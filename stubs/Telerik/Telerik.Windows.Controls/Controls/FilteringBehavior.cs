// Stand-in for Telerik UI for WPF (not served): Telerik.Windows.Controls.FilteringBehavior, which picks the
// items of an auto-complete box that match its search text, and TextSearchMode.
// A plain class (no PresentationFramework field or base): VehicleFilteringBehavior derives from it and is
// tested under Mono.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Telerik.Windows.Controls
{
    public enum TextSearchMode
    {
        StartsWith,
        StartsWithCaseSensitive,
        Contains,
        ContainsCaseSensitive
    }

    public class FilteringBehavior
    {
        /// <summary>
        /// The items (escapedItems left out) whose text matches searchText by textSearchMode. An item's
        /// text is its textSearchPath property path (its ToString() when the path is empty).
        /// </summary>
        public virtual IEnumerable<object> FindMatchingItems(string searchText, IList items, IEnumerable<object> escapedItems, string textSearchPath, TextSearchMode textSearchMode)
        {
            var result = new List<object>();
            if (items == null)
            {
                return result;
            }
            var escaped = escapedItems == null ? new List<object>() : escapedItems.ToList();
            string text = searchText ?? string.Empty;
            foreach (object item in items)
            {
                if (item == null || escaped.Contains(item))
                {
                    continue;
                }
                if (matches(textOf(item, textSearchPath), text, textSearchMode))
                {
                    result.Add(item);
                }
            }
            return result;
        }

        private static bool matches(string itemText, string searchText, TextSearchMode mode)
        {
            if (itemText == null)
            {
                return false;
            }
            switch (mode)
            {
                case TextSearchMode.StartsWith:
                    return itemText.StartsWith(searchText, true, CultureInfo.CurrentCulture);
                case TextSearchMode.StartsWithCaseSensitive:
                    return itemText.StartsWith(searchText, false, CultureInfo.CurrentCulture);
                case TextSearchMode.ContainsCaseSensitive:
                    return itemText.IndexOf(searchText, StringComparison.CurrentCulture) >= 0;
                default:
                    return itemText.IndexOf(searchText, StringComparison.CurrentCultureIgnoreCase) >= 0;
            }
        }

        private static string textOf(object item, string path)
        {
            object value = item;
            if (!string.IsNullOrEmpty(path))
            {
                foreach (string name in path.Split('.'))
                {
                    if (value == null)
                    {
                        return null;
                    }
                    PropertyInfo property = value.GetType().GetProperty(name);
                    if (property == null)
                    {
                        return null;
                    }
                    value = property.GetValue(value, null);
                }
            }
            return value == null ? null : value.ToString();
        }
    }
}
