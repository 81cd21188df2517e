using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;

namespace FenveZa.Virgo.UI.Views.GT8.Feedback.Converters
{
    /// <summary>
    /// Converts between <see cref="EncoderType"/> and <see cref="Visibility"/>.
    /// Parameter Phase Error displayed for the following encoders:
    /// Servo AB, Servo FD, Servo FR, Sc Servo, Sc HIPERFACE, Sc EnDAT and Sc SSI.
    /// </summary>
    [ValueConversion(typeof(EncoderType), typeof(Visibility))]
    internal class ParameterPhaseErrorToVisibilityConverter : IValueConverter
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
            // This is an unboxing cast. A null value throws NullReferenceException and a boxed
            // value of a non-int-based type throws InvalidCastException, so the binding source
            // must always supply an EncoderType.
            EncoderType encoderType = (EncoderType)value;

            // Matching is done by enum member rather than numeric range, because the Servo values
            // (3 to 5) and the Sc values (7, 9, 11, 12) are not contiguous.
            if (encoderType == EncoderType.AbServo || 
                encoderType == EncoderType.FdServo ||
                encoderType == EncoderType.FrServo ||
                encoderType == EncoderType.ScServo ||
                encoderType == EncoderType.ScHiper ||
                encoderType == EncoderType.ScEnDat ||
                encoderType == EncoderType.Scssi)
            {
                return Visibility.Visible;
            }

            // None, the plain AB/FD/FR types, SinCos, Ssi, EnDat, BiSs, Resolver, Scsc, CommOnly
            // and ScBiSs all hide the phase error option.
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
            // The converter is one-way only, so any binding that uses it must not write back to
            // the source. A TwoWay binding would throw here on update.
            throw new NotSupportedException();
        }
    }
}
