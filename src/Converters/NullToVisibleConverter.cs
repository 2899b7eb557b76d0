/*
 * Shows a bound element only when its binding produced a real value. Both null and
 * DependencyProperty.UnsetValue collapse it, and the reverse conversion is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Converters
{
    /// <summary>
    /// 值为null转换为隐藏
    /// </summary>
    public class NullToVisibleConverter : IValueConverter
    {
        //实现IValueConverter的Convert方法
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //值为null或者无法绑定时转换为隐藏,要不然会自动控制ContextMenu,如果没有控制源,那么菜单就没有了
            return (value == null || value == DependencyProperty.UnsetValue) ? Visibility.Collapsed : Visibility.Visible;
        }
        //实现IValueConverter的ConvertBack方法
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A visibility cannot be turned back into a source value, so this converter suits
            // one-way bindings only.
            throw new NotSupportedException();
        }
    }
}
