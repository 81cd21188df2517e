/*
 * One-way WPF binding converter that picks the brush for a motion line: blue for forward and
 * orange for reverse.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

using FenveZa.Virgo.UI.Views.GT8.SpeedReferences.ReferenceCurve.Diagrams;

namespace FenveZa.Virgo.UI.Views.GT8.SpeedReferences.ReferenceCurve.Converters
{
    [ValueConversion(typeof(Diagrams.MotionDirectionType), typeof(System.Windows.Media.Color))]
    public class MotionDirectionTypeToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A new brush is made on every call. Any other direction value returns null, so the
            // target gets no brush.
            switch ((MotionDirectionType) value)
            {
                case MotionDirectionType.Forward:
                    return new SolidColorBrush(Colors.Blue);

                case MotionDirectionType.Reverse:
                    return new SolidColorBrush(Colors.Orange);

                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
