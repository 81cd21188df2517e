/*
 * Binds a bool control to one enum value of a parameter. Convert compares the value's long form
 * with the member given as ConverterParameter, and ConvertBack writes that member only when the
 * control becomes true.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using FenveZa.Parameters.Values;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Converters
{
    /// <summary>
    /// True when a parameter value equals the enum member (or number) given as the converter parameter;
    /// back, true selects that value.
    /// </summary>
    [ValueConversion(typeof(PValue), typeof(bool))]
    public class ParameterValueEnumToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is PValue pValue) || !pValue.StatusOk || !TryGetMemberValue(parameter, out long memberValue))
            {
                // Returns null rather than false when the value is not a PValue, its status is
                // bad, or the converter parameter is unusable.
                return null;
            }

            return pValue.AsLong == memberValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Clearing the control never writes: false, a non-bool or an unparsable parameter all
            // give Binding.DoNothing, so only a newly selected member is sent back.
            return value is bool selected && selected && TryGetMemberValue(parameter, out long memberValue)
                ? new PValue(memberValue)
                : Binding.DoNothing;
        }

        private static bool TryGetMemberValue(object parameter, out long memberValue)
        {
            memberValue = 0;
            if (parameter is System.Enum member)
            {
                memberValue = System.Convert.ToInt64(member, CultureInfo.InvariantCulture);
                return true;
            }

            // Non-enum parameters are parsed from their text with invariant culture, so a string
            // parameter "3" gives 3.
            return parameter != null && long.TryParse(parameter.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out memberValue);
        }
    }
}
