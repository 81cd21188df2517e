/*
 * Turns enum values into user-facing text for WPF bindings by reading the Name of a
 * DisplayAttribute on the matching enum member. Non-enum values pass through unchanged, and
 * ConvertBack returns its input as is, so the converter works one way only.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;
using FenveZa.Common.Extensions;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Converters
{
	public class EnumToDisplayStringConverter : IValueConverter
	{
		public static string Convert(Enum value)
		{
			var memberInfo = value.GetType().GetMember(value.ToString());
			if (memberInfo != null && memberInfo.Length > 0)
			{
				object[] attributes =
					memberInfo[0].GetCustomAttributes(typeof(DisplayAttribute), false);

				if (attributes != null && attributes.Length > 0)
				{
					return ((DisplayAttribute)attributes[0]).Name;
				}
			}

			// Reached when the member has no DisplayAttribute or no member matches the value's
			// name; the result is null when the extension also finds no attribute.
			var displayAttribute = value.GetAttributeOfType<DisplayAttribute>();
			return displayAttribute?.Name;
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is Enum enumValue)
			{
				return Convert(enumValue);
			}

			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value;
		}
	}
}
