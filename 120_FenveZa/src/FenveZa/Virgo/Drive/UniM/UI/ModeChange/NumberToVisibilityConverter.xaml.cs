/*
 * Maps an integer count to visibility for one-way bindings.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace FenveZa.Virgo.Drive.UniM.UI.ModeChange
{
#pragma warning disable 1591
    internal class NumberToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int index = (int)value;
            // Zero or anything above one shows the element, while exactly one or a negative number
            // collapses it; for example, 0 and 3 give Visible and 1 gives Collapsed.
            if (index > 1 || index ==0)
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }
	
	    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
	    {
		    throw new NotSupportedException();
	    }
    }
#pragma warning restore 1591
}
