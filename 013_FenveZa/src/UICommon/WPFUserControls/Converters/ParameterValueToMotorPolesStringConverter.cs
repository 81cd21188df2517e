/*
 * Adds a text layer on top of the motor poles converter, which does the actual value conversion in
 * both directions.
 */
namespace FenveZa.UICommon.WPFUserControls.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using Parameters.Values;

    /// <summary>
    /// Converts a motor poles parameter value (stored as pole pairs) to the pole count as text.
    /// </summary>
    [ValueConversion(typeof(PValue), typeof(string))]
    public class ParameterValueToMotorPolesStringConverter : IValueConverter
    {
        private readonly ParameterValueToMotorPolesConverter _polesConverter = new ParameterValueToMotorPolesConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Asks the inner converter for an int, then formats the result in the current culture
            // rather than the given one.
            return _polesConverter.Convert(value, typeof(int), parameter, culture).ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int poles;
            // Text that parses as an integer is passed on as that int, so "4" becomes 4. Anything
            // else is passed on unchanged for the inner converter to handle.
            return _polesConverter.ConvertBack(int.TryParse(value as string, out poles) ? poles : value, targetType, parameter, culture);
        }
    }
}
