using System;
using System.Globalization;
using System.Windows.Data;
using FenveZa.Common.WPFUserControls.Strings;

namespace FenveZa.UICommon.WPFUserControls.Converters
{
    /// <summary>
    /// Converts bi-directionally between Boolean and string ('On', 'Off') values.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(string))]
    public class BoolToOnOffConverter : IValueConverter
    {
        /// <summary>
        /// Converts from a Boolean to an On/Off string value.
        /// </summary>
        /// <param name="value">The value to convert (expected to be a Boolean).</param>
        /// <param name="targetType">Conditions the conversion.</param>
        /// <param name="parameter">Optional parameter to condition conversion.</param>
        /// <param name="culture">The language to use.</param>
        /// <returns>A localized string representing the Boolean value.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The direct cast throws for null or any non-Boolean value, so the binding source must
            // always be a bool.
            var workingValue = (bool)value;

            return workingValue ? SR.On : SR.Off;
        }

        /// <summary>
        /// Converts back from a string to a Boolean value.
        /// </summary>
        /// <param name="value">The value to convert (expected to be an On/Off string).</param>
        /// <param name="targetType">Conditions the conversion.</param>
        /// <param name="parameter">Optional parameter to condition conversion.</param>
        /// <param name="culture">The language to interpret.</param>
        /// <returns><c>true</c> if the string equals "on"; <c>false</c> otherwise.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var valueString = value as string;
            // The invariant "on" and the localized SR.On are both accepted, ignoring case;
            // anything else, including null or a non-string, becomes false.
            var result = valueString != null && (string.Equals(valueString, "on", StringComparison.InvariantCultureIgnoreCase) ||
                                                 string.Equals(valueString, SR.On, StringComparison.InvariantCultureIgnoreCase));
            return result;
        }
    }
}
