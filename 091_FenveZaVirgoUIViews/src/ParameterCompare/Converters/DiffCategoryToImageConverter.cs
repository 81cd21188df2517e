/*
 * WPF converter that turns a DiffCategory into an assembly-relative pack URI for a 16x16 severity
 * icon under Images/. Any value that is not a DiffCategory throws ArgumentException, and
 * ConvertBack is not supported.
 */
using System;
using FenveZa.Virgo.UI.Views.ParameterCompare.Models;
using System.Windows.Data;
using FenveZa.Common.Utils;
using System.Globalization;

namespace FenveZa.Virgo.UI.Views.ParameterCompare.Converters
{
    internal class DiffCategoryToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A DiffCategory member with no case below leaves this empty, which yields a URI for
            // "Images/" with no file name.
            string image = "";

            if (!(value is DiffCategory))
            {
                throw new ArgumentException("value");
            }

            switch ((DiffCategory)value)
            {
                case DiffCategory.Blocking:
                    image = "critical_16x16.png";
                    break;
                case DiffCategory.Major:
                    image = "warning_16x16.png";
                    break;
                case DiffCategory.Minor:
                    image = "info2_16x16.png";
                    break;
                case DiffCategory.Info:
                    image = "info_16x16.png";
                    break;
            }

            // For example, Major gives "Images/warning_16x16.png".
            return PackUriHelper.CreateAssemblyRelativeUri("Images/" + image);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
