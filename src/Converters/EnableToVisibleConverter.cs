/*
 * Maps a bound value to a Visibility for WPF bindings. An element is shown only when the value's
 * text parses as true, every other value collapses it, and converting back is refused.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Converters
{
    /// <summary>
    /// 值为true转换为可见,否则隐藏
    /// </summary>
    public class EnableToVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool enableFlag = false;
            // Parses value.ToString(), which is case-insensitive, so both the bool true and the
            // string "True" give Visible. Null, false, or text such as "yes" give Collapsed.
            return value != null && bool.TryParse(value.ToString(), out enableFlag) ? enableFlag ? Visibility.Visible : Visibility.Collapsed : Visibility.Collapsed;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only: a binding that writes back through this converter throws.
            throw new NotSupportedException();
        }
    }
}
