using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
 using System.Diagnostics.Contracts;

namespace FenveZa.Virgo.UI.Views.GT8.LogicFunction.Converters
{
    /// <summary>
    /// Converts input string to visibility
    /// </summary>
    [ValueConversion( typeof( string ), typeof( Visibility ) )]
    public class StringToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Gets or sets true value to convert
        /// </summary>
        public Visibility TrueValue { get; set; }

        /// <summary>
        /// Gets or sets false value to convert
        /// </summary>
        public Visibility FalseValue { get; set; }

        /// <summary>
        /// Constructor, sets TrueValue to Visible and FalseValue to Collapsed (default)
        /// </summary>
        public StringToVisibilityConverter()
        {
            TrueValue = Visibility.Visible;
            FalseValue = Visibility.Collapsed;
        }

        /// <summary>
        /// Converts value to visibility
        /// </summary>
        /// <param name="value">The value to convert to visibility</param>
        /// <param name="targetType">The target type, should be visibility</param>
        /// <param name="parameter">The string the value is compared with</param>
        /// <param name="culture">Culture</param>
        /// <returns>True or false value</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This is the static object.Equals. A null value with no ConverterParameter counts as
            // equal and gives TrueValue. Strings compare ordinally and case-sensitively, and a
            // non-string value never equals a string parameter. Culture is ignored.
            return Equals(value, parameter) ? TrueValue : FalseValue;
        }

        /// <summary>
        /// Not supported
        /// </summary>
        /// <param name="value">Not used</param>
        /// <param name="targetType">Not used</param>
        /// <param name="parameter">Not used</param>
        /// <param name="culture">Not used</param>
        /// <returns>Not used</returns>
        [Pure]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Works one way only. A TwoWay binding that uses this converter throws when it writes
            // back.
            throw new NotSupportedException();
        }
    }
}
