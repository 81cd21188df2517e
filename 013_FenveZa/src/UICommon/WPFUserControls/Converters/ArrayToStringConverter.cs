using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Data;

namespace FenveZa.UICommon.WPFUserControls.Converters
{
    /// <summary>
    /// Provides a way to convert an array of objects in to a single, delimited, string.
    /// </summary>
    [ValueConversion(typeof(IEnumerable), typeof(string))]
    public class ArrayToStringConverter : IValueConverter
    {
        private string _delimiter = ", "; // Default to a comma.

        /// <summary>
        /// Gets or sets the delimiter to use when joining the array items into a single string.
        /// </summary>
        public string Delimiter
        {
            get { return _delimiter; }
            set { _delimiter = value; }
        }

        /// <summary>
        /// Converts an array of objects into a single, delimited, string.
        /// </summary>
        /// <param name="value">The array of objects to convert.</param>
        /// <param name="targetType">This parameter is ignored.</param>
        /// <param name="parameter">An optional delimiter override-value.</param>
        /// <param name="culture">This parameter is ignored.</param>
        /// <returns>The single, joined string.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null source yields UnsetValue, so the binding falls back to its FallbackValue
            // rather than showing an empty string.
            if (value == null)
                return DependencyProperty.UnsetValue;

            var convertedStringBuilder = new StringBuilder();
            var workingDelimiter = _delimiter;
            // A string ConverterParameter overrides the Delimiter property for this binding only;
            // any other parameter type is ignored.
            if (parameter is string)
                workingDelimiter = (string)parameter;

            var valueEnumerable = value as IEnumerable;
            // A non-enumerable value produces an empty string rather than its own ToString text.
            if (valueEnumerable != null)
                foreach (var item in valueEnumerable)
                {
                    // The delimiter goes before every item except the first, so there is no
                    // leading or trailing delimiter; for items 1, null, 3 the result is "1, null,
                    // 3".
                    if (convertedStringBuilder.Length > 0)
                    {
                        convertedStringBuilder.Append(workingDelimiter);
                    }
                    convertedStringBuilder.Append(item != null ? item.ToString() : "null");
                }

            return convertedStringBuilder.ToString();
        }

        /// <summary>
        /// Converting a string back into an array of objects is not supported.
        /// </summary>
        /// <param name="value">The value to convert back.</param>
        /// <param name="targetType">This parameter is unused.</param>
        /// <param name="parameter">This parameter is unused.</param>
        /// <param name="culture">This parameter is unused.</param>
        /// <returns>Does not return.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
