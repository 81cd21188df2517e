using System;
using System.Globalization;
using System.Windows.Data;

namespace FenveZa.Services.TransferManager.UI.Converters
{
    /// <summary>
    /// Converts Enum Values to and From a Boolean
    /// </summary>
    [ValueConversion(typeof(Enum), typeof(bool))]
    public class EnumToBoolConverter : IValueConverter
    {
        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value throws here, because GetType is called without a null check.
            if (!(value.GetType().IsEnum))
            {
                return Binding.DoNothing;
            }

            // Values outside the enum's defined members, such as combined flags, leave the binding
            // target unchanged instead of becoming false.
            if (!Enum.IsDefined(value.GetType(), value))
            {
                return Binding.DoNothing;
            }

            // True only when the parameter is the same boxed enum value; a string parameter from
            // XAML never equals an enum, so it always gives false.
            return value.Equals(parameter);
        }

        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unchecking a radio button must not write a value back; only the checked one pushes
            // its parameter to the source.
            if (!value.Equals(true))
            {
                return Binding.DoNothing;
            }

            return parameter;
        }
    }
}
