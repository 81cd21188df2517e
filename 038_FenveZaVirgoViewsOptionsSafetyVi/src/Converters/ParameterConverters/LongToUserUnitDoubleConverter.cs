/*
 * Converts a long parameter value into a double in the user's unit for display, rounded to the
 * decimals that the parameter's precision implies in that unit. The ConverterParameter supplies
 * the unit, and optionally the precision, through BindingProxy objects. These are unpacked into
 * the fields on every call before they are used.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using FenveZa.Services.UI.Views;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Converters.ParameterConverters
{
    [ValueConversion(typeof(long), typeof(double))]
    public class LongToUserUnitDoubleConverter : IValueConverter
    {
        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();
        private UserUnit _userUnit;
        private int? _precision;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            long s;
            if (value is long @long)
            {
                s = @long;
            }
            else
            {
                return null;
            }

            ExtractConverterParameters(parameter);

            // Without a unit the raw value is used unchanged; otherwise it is scaled by the unit's
            // ratio, so 1234 with ratio 0.001 gives 1.234.
            var valueInUserUnits = _userUnit is null ? s : s * (double)_userUnit.Ratio;

            // With a unit, the decimals come from the step size in that unit: precision 0 and
            // ratio 0.001 give a step of 0.001, so 1.234 keeps three decimals. Without a unit, a
            // null precision leaves zero decimals and the value is rounded to a whole number.
            var unroundedSignificantDigits = _userUnit is null ? _precision : ParameterPrecisionToNumberFormatConverter.PrecisionToDisplay(_precision ?? 0, _userUnit);
            int significantDigits = 0;
            if (unroundedSignificantDigits.HasValue)
            {
                // Math.Round accepts at most 15 fractional digits and throws beyond that, so
                // larger counts are clamped to 15.
                if (unroundedSignificantDigits.Value > 15)
                {
                    Logger.Debug($"Reducing number of rounding digits from {unroundedSignificantDigits.Value} to 15.");
                    significantDigits = 15;
                }
                else
                {
                    significantDigits = unroundedSignificantDigits.Value;
                }
            }
            
            return Math.Round(valueInUserUnits, significantDigits);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private void ExtractConverterParameters(object parameter)
        {
            // A list parameter carries the unit at index 0 and the precision at index 1; the
            // precision becomes 0 when that entry is null or not an int. A single proxy carries
            // only the unit and clears the precision.
            if (parameter is IList<BindingProxy> parameters)
            {
                 _userUnit = parameters[0]?.DataContext as UserUnit;
                _precision = (parameters[1]?.DataContext as int?) ?? 0;
            }
            else
            {
                _userUnit = (parameter as BindingProxy)?.DataContext as UserUnit;
                _precision = null;
            }
        }
    }
}
