/*
 * Combines several bound bools into one Visibility. They are joined with AND, or with OR when
 * UseOrLogic is set, and the result maps to TrueValue or FalseValue.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace RENLEZA.Aoi.Converters
{
    public sealed class MultiBoolToVisibilityConverter : IMultiValueConverter
    {
        /// <summary>
        /// Visible and Collapsed are only defaults, and both can be replaced through the settable
        /// properties.
        /// </summary>
        public MultiBoolToVisibilityConverter()
        {
            TrueValue = Visibility.Visible;
            FalseValue = Visibility.Collapsed;
        }

        public Visibility TrueValue { get; set; }
        public Visibility FalseValue { get; set; }
        public bool UseOrLogic { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool useOrLogic = UseOrLogic;

            // With no values, or with any binding not yet resolved, the result is FalseValue and
            // nothing is cast.
            if (values == null || values.Length == 0 || values.Any(x => x == DependencyProperty.UnsetValue))
            {
                return FalseValue;
            }

            // Every value is unboxed to bool, so a null value throws NullReferenceException and a
            // non-bool throws InvalidCastException.
            bool result = (bool)values[0];
            for (int i = 1; i < values.Length; i++)
            {
                // For example, [true, false, true] gives false under AND and true under OR.
                result = useOrLogic ? result | (bool)values[i] : result & (bool)values[i];
            }

            return result ? TrueValue : FalseValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // The converter works one way only.
            throw new NotSupportedException();
        }
    }
}
