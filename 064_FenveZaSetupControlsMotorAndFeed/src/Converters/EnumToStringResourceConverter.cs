/*
 * Turns an enum value into a localized string for WPF bindings. It takes the member's
 * DescriptionAttribute text, or the member name if there is none, and uses that as a key into the
 * assembly's string resources. Converting back returns the input unchanged.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using FenveZa.Setup.Controls.MotorAndFeedback.Properties;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Converters
{
public class EnumToStringResourceConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value == null)
        {
            // A null value yields UnsetValue, so the binding falls back instead of showing text.
            return DependencyProperty.UnsetValue;
        }

        var description = GetDescription( (Enum) value );
        return GetResource(description);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value;
    }
    
    public static string GetDescription(Enum en)
    {
        // If the value is not a single named member, such as an undefined number, no member is
        // found and the name from ToString is used instead.
        var memberInfo = en.GetType().GetMember(en.ToString());

        if (memberInfo != null && memberInfo.Length > 0)
        {
            var attrs = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attrs != null && attrs.Length > 0)
            {
                return ((DescriptionAttribute)attrs[0]).Description;
            }
        }

        return en.ToString();
    }
    
    private object GetResource(string description)
    {
        // ResourceManager.GetString returns null when no resource has this key, so a missing entry
        // shows as null.
        return Properties.Resources.ResourceManager.GetString(description);
    }
}
}
