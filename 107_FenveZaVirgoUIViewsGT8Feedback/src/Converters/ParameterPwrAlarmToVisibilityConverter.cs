using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;

namespace FenveZa.Virgo.UI.Views.GT8.Feedback.Converters
{
    /// <summary>
    /// Converts between <see cref="EncoderType"/> and <see cref="Visibility"/>.
    /// ParameterPwrAlarm displayed for the following encoders:
    /// SSI, EnDAT, Sc HIPERFACE, Sc EnDAT and Sc SSI.
    /// </summary>
    [ValueConversion(typeof(EncoderType), typeof(Visibility))]
    internal class ParameterPwrAlarmToVisibilityConverter : IValueConverter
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
            // Unboxing fails for null or a non-EncoderType boxed value, so the bound property must
            // never be null.
            EncoderType encoderType = (EncoderType)value;

            // These are the encoders that take the SSI power-supply check, which matches the
            // EnableSsiPowerSupply flag. Note that BiSs and ScBiSs are not included.
            if (encoderType == EncoderType.Ssi ||
                encoderType == EncoderType.EnDat ||
                encoderType == EncoderType.ScHiper ||
                encoderType == EncoderType.ScEnDat ||
                encoderType == EncoderType.Scssi)
            {
                return Visibility.Visible;
            }

            // None (-1) falls through to here and hides the alarm option.
            return Visibility.Collapsed;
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
            // This converter is for display only. The alarm setting is written through its own
            // parameter, not through this visibility value.
            throw new NotSupportedException();
        }
    }
}
