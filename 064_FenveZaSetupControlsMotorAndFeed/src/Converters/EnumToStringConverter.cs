/*
 * Binds an enum to its DescriptionAttribute text, or to its member name when it has none, through
 * EnumDescriptionGetter; a null value yields UnsetValue so the binding uses its fallback.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Converters
{
	public class EnumToStringConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
			{
				return DependencyProperty.UnsetValue;
			}

			return EnumDescriptionGetter.GetDescription((Enum)value);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value;
		}
	}
}
