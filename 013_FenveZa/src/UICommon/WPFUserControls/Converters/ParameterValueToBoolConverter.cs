/*
 * A two-way WPF converter between a parameter value and a check-box style bool.
 */
namespace FenveZa.UICommon.WPFUserControls.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using Parameters.Values;

    /// <summary>
    /// Converts a parameter value to a bool (non-zero is true).
    /// </summary>
    [ValueConversion(typeof(PValue), typeof(bool))]
    public class ParameterValueToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a PValue, including null, converts to false.
            return value is PValue && ((PValue)value).AsBool;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a bool goes back as an unknown value instead of throwing.
            return value is bool ? new PValue((bool)value) : PValue.CreateUnknownPValue();
        }
    }
}
