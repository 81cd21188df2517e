/*
 * A WPF value converter that shows an element only when the bound HostViewHeaderSize equals the
 * HostViewHeaderSize given as the converter parameter, so each element can be tied to one header
 * size.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FenveZa.Services.UI.Views;

namespace FenveZa.Virgo.UI.Views.Common.DriveViewHost.Converters
{
    /// <summary>
    /// Return Visible if value==parameter, collapsed otherwise, where value is a 
    /// HostViewHeaderSize
    /// </summary>
    internal class HeaderSizeToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or wrongly typed value or parameter falls through to Collapsed.
            if ((value is HostViewHeaderSize) && (parameter is HostViewHeaderSize)
                && (value.Equals(parameter)))
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
