/*
 * One-way WPF binding converter that places a diagonal end marker at a fixed coordinate for
 * drawing the reference curve. The values run symmetric about zero, from -50 to 50 in steps of 25.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using FenveZa.Virgo.UI.Views.GT8.SpeedReferences.ReferenceCurve.Diagrams;

namespace FenveZa.Virgo.UI.Views.GT8.SpeedReferences.ReferenceCurve.Converters
{
    [ValueConversion(typeof(Diagrams.DiagonalEndType), typeof(double))]
    public class DiagonalEndTypeToCoordinateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws if the bound value is not a DiagonalEndType. None and any value not
            // listed fall to the default of 0, the same place as Zero.
            switch ((DiagonalEndType) value)
            {
                case DiagonalEndType.Min:
                    return -50d;

                case DiagonalEndType.Neg:
                    return -25d;

                case DiagonalEndType.Zero:
                    return 0d;

                case DiagonalEndType.Pos:
                    return 25d;

                case DiagonalEndType.Max:
                    return 50d;

                default:
                    return 0d;
            }
        }

        /// <summary>
        /// Only one-way bindings work, because converting back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
