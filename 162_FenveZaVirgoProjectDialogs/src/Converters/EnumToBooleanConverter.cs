using System;
using System.Globalization;
using System.Windows.Data;

namespace FenveZa.Virgo.Project.Dialogs.Converters
{
    /// <summary>
    /// For a radio button per enum value: checked when the bound value equals the parameter; checking it sets the
    /// parameter, unchecking sets nothing.
    /// </summary>
    internal class EnumToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool isChecked && isChecked ? parameter : Binding.DoNothing;
        }
    }
}
