/*
 * WPF value converter that maps a bound value to one of two font weights by testing it for
 * equality with a target. The target is the converter parameter when one is given, and the Value
 * property otherwise. By default a match gives Bold and a mismatch gives Normal; ConvertBack is
 * not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;
using FenveZa.Virgo.UI.Views.ParameterCompare.Models;
using System.Globalization;

namespace FenveZa.Virgo.UI.Views.ParameterCompare.Converters
{
    /// <summary>
    /// Converts a category to a font weight.
    /// </summary>
    public class CategoryToFontWeightConverter : IValueConverter
    {
        /// <summary>
        /// Fallback target category, used only when no converter parameter is supplied.
        /// </summary>
        public DiffCategory Value { get; set; }

        public FontWeight EqualsFontWeight { get; set; }
        public FontWeight NotEqualsFontWeight { get; set; }

        public CategoryToFontWeightConverter()
        {
            EqualsFontWeight = FontWeights.Bold;
            NotEqualsFontWeight = FontWeights.Normal;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter != null)
            {
                // object.Equals compares boxed enums by value, so a matching DiffCategory
                // parameter gives EqualsFontWeight. A parameter given as a string never equals an
                // enum value.
                return Equals(value, parameter) ? EqualsFontWeight : NotEqualsFontWeight;
            }

            return Equals(value, Value) ? EqualsFontWeight : NotEqualsFontWeight;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
