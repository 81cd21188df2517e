using System;
using System.Globalization;
using System.Windows.Data;
using FenveZa.Parameters.Values;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Converters
{
    /// <summary>
    /// Converts a hardware input's filter time value to milliseconds and back: the module counts the
    /// filter time in steps of 1/8 ms (a value of 8 is 1 ms, as the hardware input's checks take it).
    /// </summary>
    [ValueConversion(typeof(PValue), typeof(decimal))]
    public class HardwareFilterTimeValueConverter : IValueConverter
    {
        private const decimal StepsPerMillisecond = 8;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is PValue pValue && pValue.StatusOk ? pValue.AsDecimal / StepsPerMillisecond : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return decimal.TryParse(System.Convert.ToString(value, culture), NumberStyles.Number, culture, out decimal milliseconds)
                ? new PValue(decimal.Round(milliseconds * StepsPerMillisecond))
                : Binding.DoNothing;
        }
    }
}
