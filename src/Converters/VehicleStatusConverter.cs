/*
 * Turns a VehicleStatus into slash-terminated status text for one-way binding; ConvertBack returns
 * null.
 */
using System;
using System.Windows.Data;
using System.Windows;
using AlreTraServiceSystem.DomainModel;

namespace Converters
{
	public class VehicleStatusConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var status = value as VehicleStatus;
			if (status == null)
			{
				return "";
			}

			var s = string.Empty;
			// Positioning always gives a segment, and each nullable flag adds one only when it has
			// a value. So Positioned true, AccOn false and the rest null give "定位/Acc关/", while a
			// value that is not a VehicleStatus gives "".
			s += status.Positioned ? "定位/" : "不定位/";
			s += status.AccOn == null ? "" : (bool)status.AccOn ? "Acc开/" : "Acc关/";
			s += status.IsHibernated == null ? "" : (bool)status.IsHibernated ? "休眠/" : "不休眠/";
			s += status.IsValid == null ? "" : (bool)status.IsValid ? "有效/" : "无效/";

			return s;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}
	}
}
