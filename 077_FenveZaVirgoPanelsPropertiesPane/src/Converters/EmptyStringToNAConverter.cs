/*
 * Binding converter that shows a placeholder for missing text: a non-empty string passes through
 * unchanged, and anything else becomes NoneValue, which defaults to "N/A".
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace FenveZa.Virgo.Panels.PropertiesPanel.Converters
{
    internal class EmptyStringToNAConverter : IValueConverter
    {
        public string NoneValue { get; set; }

        public EmptyStringToNAConverter() 
        {
            this.NoneValue = "N/A";
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The "as string" cast yields null for values that are not strings, so an integer 5
            // also becomes NoneValue, as do null and "".
            if (!string.IsNullOrEmpty(value as string))
                return value;

            return this.NoneValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
