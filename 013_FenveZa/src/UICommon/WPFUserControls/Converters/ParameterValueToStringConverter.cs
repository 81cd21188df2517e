/*
 * A one-way WPF converter that formats a parameter value with the string display format.
 */
namespace FenveZa.UICommon.WPFUserControls.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using Parameters.Values;

    /// <summary>
    /// Converts a parameter value holding four ASCII characters to its text.
    /// </summary>
    [ValueConversion(typeof(PValue), typeof(string))]
    public class ParameterValueToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Input that is not a PValue, including null, gives an empty string.
            return value is PValue ? ((PValue)value).ToString(ParameterDisplayFormat.String) : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
