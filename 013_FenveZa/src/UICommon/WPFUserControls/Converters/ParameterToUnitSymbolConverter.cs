namespace FenveZa.UICommon.WPFUserControls.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using Parameters;
    using FenveZa.Common.WPFUserControls.Strings;

    /// <summary>
    /// Converter that gets the unit symbol from a parameter.
    /// </summary>
    [ValueConversion(typeof(IParameter), typeof(string))]
    public class ParameterToUnitSymbolConverter : IValueConverter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterToUnitSymbolConverter"/> class.
        /// </summary>
        public ParameterToUnitSymbolConverter()
        {
            // An empty string is the default so a parameter without a symbol shows nothing unless
            // NoneValue is set.
            NoneValue = string.Empty;
        }

        /// <summary>
        /// Gets or sets the value to show for no value when retrieving.
        /// </summary>
        public string NoneValue { get; set; }

        /// <summary>
        /// Gets the parameter's unit symbol.
        /// </summary>
        /// <param name="value">Passed value.</param>
        /// <param name="targetType">Target type to convert to.</param>
        /// <param name="parameter">Optional parameter for conversion (unused).</param>
        /// <param name="culture">Culture to use for conversion (unused).</param>
        /// <returns>Converted value</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var paramValue = value as IParameter;

            if (paramValue != null)
            {
                // Unit id 58 takes its symbol from SR.MotorPolesUnitSymbol instead of the
                // parameter's own UnitSymbol; this check runs first so it wins even when
                // UnitSymbol is set.
                if (paramValue.UnitId == 58) // Poles units shown in global SR.
                {
                    return SR.MotorPolesUnitSymbol;
                }
                
                return string.IsNullOrEmpty(paramValue.UnitSymbol) ? NoneValue : paramValue.UnitSymbol;
            }

            // A null or non-IParameter value always gives an empty string, not NoneValue.
            return string.Empty;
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
