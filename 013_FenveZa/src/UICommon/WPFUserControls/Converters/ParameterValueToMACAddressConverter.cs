namespace FenveZa.UICommon.WPFUserControls.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using Parameters.Values;
    using FenveZa.Common.WPFUserControls.Strings;

    /// <summary>
    /// Converter that converts a parameter value into a presentable MAC address format.
    /// </summary>
    public class ParameterValueToMACAddressConverter : IValueConverter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterValueToMACAddressConverter"/> class.
        /// </summary>
        public ParameterValueToMACAddressConverter()
        {
            Separator = ":";
            ZeroValue = SR.ZeroMacAddress;
        }

        /// <summary>
        /// Gets or sets the separator value to use when formatting the MAC address.
        /// </summary>
        public string Separator { get; set; }

        /// <summary>
        /// Gets or sets the default value to display when the MAC address is set to zero.
        /// </summary>
        public string ZeroValue { get; set; }

        /// <summary>
        /// Gets the MAC address of the parameter provided.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="targetType">This parameter is ignored.</param>
        /// <param name="parameter">This parameter is ignored.</param>
        /// <param name="culture">This parameter is ignored.</param>
        /// <returns>Formatted MAC Address.</returns>
        /// <exception cref="System.ArgumentException">Thrown when value provided cannot be used in the requested method.</exception>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ulong pValue;
            if (value is PValue)
            {
                // The value can be a PValue or a raw ulong; any other type, including null,
                // throws.
                pValue = ((PValue)value).AsULong;
            }
            else if (value is ulong)
            {
                pValue = (ulong)value;
            }
            else
            {
                throw new ArgumentException("Value provided must be a valid parameter value or ulong", "value");
            }

            // A zero address shows ZeroValue, which defaults to SR.ZeroMacAddress, instead of
            // all-zero hex pairs.
            if (pValue == 0)
            {
                return ZeroValue;
            }

            // Only the low 48 bits are shown, with the most significant byte first; bits above 47
            // are dropped.
            return string.Format("{0:X2}{6}{1:X2}{6}{2:X2}{6}{3:X2}{6}{4:X2}{6}{5:X2}", 
                (pValue >> 40) & 0xFF, 
                (pValue >> 32) & 0xFF, 
                (pValue >> 24) & 0xFF, 
                (pValue >> 16) & 0xFF, 
                (pValue >> 8) & 0xFF, 
                pValue & 0xFF,
                Separator);
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        /// <param name="value">Ignored.</param>
        /// <param name="targetType">Ignored.</param>
        /// <param name="parameter">Ignored.</param>
        /// <param name="culture">Ignored.</param>
        /// <returns>Does not return.</returns>
        /// <exception cref="System.NotSupportedException">Always thrown.</exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
