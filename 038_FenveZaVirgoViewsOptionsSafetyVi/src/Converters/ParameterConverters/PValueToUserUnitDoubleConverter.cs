/*
 * Moves a PValue between its stored value and a double in the user's unit. Convert multiplies by
 * the unit ratio without rounding. ConvertBack divides by the ratio and rounds before wrapping the
 * result in a new PValue. The unit and precision are unpacked from the BindingProxy parameter into
 * the fields on each call, so both directions see the current parameter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using FenveZa.Parameters.Values;
using FenveZa.Services.UI.Views;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Converters.ParameterConverters
{
    [ValueConversion(typeof(PValue), typeof(double))]
    public class PValueToUserUnitDoubleConverter : IValueConverter
    {
        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();
        private UserUnit _userUnit;
        private int? _precision;

        //This gets the PValue converted into the same persistent unit as the UserUnit.
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            PValue s;
            if (value is PValue pValue)
            {
                s = pValue;
            }
            else
            {
                return null;
            }

            ExtractConverterParameters(parameter);

            return _userUnit is null ? (double)s : (double)s * (double)_userUnit.Ratio;
        }

        //This is to convert the user value in the contols back into the parameter value.  There may be rounding, and the math needs to
        //be reverse
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double s;
            if (value is double d)
            {
                s = d;
            }
            else
            {
                return null;
            }

            ExtractConverterParameters(parameter);

            // A zero ratio is skipped rather than divided by, so the value passes through
            // unscaled.
            if (_userUnit != null && _userUnit.Ratio != 0)
            {
                s /= (double)_userUnit.Ratio;
            }

            // Rounding happens only when a list parameter supplied a precision. For example,
            // 1.2345 with ratio 0.001 becomes 1234.5, and precision 0 rounds it to 1235 because
            // midpoints go away from zero.
            if (_precision != null)
            {
                s = Math.Round(s, _precision.Value, MidpointRounding.AwayFromZero);
            }

            return new PValue((decimal) s);
        }

        private void ExtractConverterParameters(object parameter)
        {
            // The list form gives the unit at index 0 and the precision at index 1, defaulting the
            // precision to 0. The single-proxy form gives only the unit, so ConvertBack then does
            // no rounding.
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
