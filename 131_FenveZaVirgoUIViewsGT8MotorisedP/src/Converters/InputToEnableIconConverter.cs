/*
 * Turns a multi-binding into a bitmap by choosing one of two assembly-relative image paths. If the
 * first bound value's text is "1", it uses the third value's path; otherwise it uses the second.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using FenveZa.Common.Utils;

namespace FenveZa.Virgo.UI.Views.GT8.MotorisedPot.Converters
{
    internal class InputToEnableIconConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // The test compares text, so the number 1 and the string "1" both pick values[2],
                // while 0, 2 or "true" pick values[1].
                if (values[0].ToString() != "1")
                {
                    return new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri(values[1].ToString()));
                }
                else
                {
                    return new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri(values[2].ToString()));
                }
            }
            catch(Exception)
            {
                return string.Empty;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
       
    }
}
