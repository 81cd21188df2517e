/*
 * Turns an enum binding into a true or false value that is true when the bound value equals the
 * parameter.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace RENLEZA.Aoi.Converters
{
    public sealed class EnumToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Both sides are compared as 64-bit integers, so an enum member with underlying value
            // 2 and a parameter of "2" compare equal.
            var enumValue = System.Convert.ToInt64(value);
            var targetValue = System.Convert.ToInt64(parameter);

            return enumValue == targetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var useValue = System.Convert.ToBoolean(value);
            var targetValue = System.Convert.ToInt32(parameter);

            // Only true writes back, as the parameter's enum member; false returns
            // Binding.DoNothing so the source keeps its value. A nullable enum target is unwrapped
            // first.
            return useValue ? Enum.ToObject(Nullable.GetUnderlyingType(targetType) ?? targetType, targetValue) : Binding.DoNothing;
        }
    }
}
