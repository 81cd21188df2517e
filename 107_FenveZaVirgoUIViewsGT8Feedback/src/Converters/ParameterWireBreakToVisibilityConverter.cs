using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;

namespace FenveZa.Virgo.UI.Views.GT8.Feedback.Converters
{
    /// <summary>
    /// Converts between <see cref="EncoderType"/> and <see cref="Visibility"/>.
    /// Parameter Wirebreak Enable displayed for all encoders except:
    /// SSI and EnDAT and selecting the CommOnly encoder.
    /// </summary>
    [ValueConversion(typeof(EncoderType), typeof(Visibility))]
    internal class ParameterWireBreakToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The same unboxing rule applies: a null or wrongly typed value throws instead of
            // returning a visibility.
            EncoderType encoderType = (EncoderType)value;

            // This is an exclusion list, unlike the other two converters. Any encoder not named
            // here, including None and any enum member added later, shows the wire-break option.
            if (encoderType == EncoderType.Ssi ||
                encoderType == EncoderType.EnDat ||
                encoderType == EncoderType.CommOnly)
            {
                return Visibility.Collapsed;
            }

            // For example, Ab (0), Resolver (14) and None (-1) all show the option, while only Ssi
            // (10), EnDat (8) and CommOnly (16) hide it.
            return Visibility.Visible;
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <exception cref="System.NotSupportedException">Converting back is not supported.</exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Visibility cannot be mapped back to one encoder type, because many types share each
            // result.
            throw new NotSupportedException();
        }
    }
}
