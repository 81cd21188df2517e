/*
 * Maps ReferenceSource values to localized tooltip text: the member's DescriptionAttribute text
 * plus the ToolTipKey resource string forms a resource key, which is then looked up in the
 * assembly resources. Any other value, or a member without a description, is returned unchanged.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;
using FenveZa.Setup.Controls.MotorAndFeedback.Properties;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Converters
{
	public class EnumToInfoTipTextConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is not null)
			{
				DescriptionAttribute infoTipKey = null;
				if (value.GetType() == typeof(ReferenceSource))
				{
					infoTipKey = (DescriptionAttribute)Attribute.GetCustomAttribute(typeof(ReferenceSource).GetField(Enum.GetName(typeof(ReferenceSource), value)), typeof(DescriptionAttribute));
				}

				if (infoTipKey is not null)
				{
					string infoTipResourceKey = infoTipKey.Description + Properties.Resources.ToolTipKey;
					// ResourceManager yields null when no resource has the composed key.
					return Properties.Resources.ResourceManager.GetString(infoTipResourceKey);
				}
			}

			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value;
		}
	}
}
