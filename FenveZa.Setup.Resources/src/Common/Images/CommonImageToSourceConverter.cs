using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace FenveZa.Setup.Resources.Common.Images
{
    /// <summary>
    /// Gives the image source of a CommonImages entry, loaded from this assembly's resources.
    /// </summary>
    public static class CommonImageToSourceConverter
    {
        public static ImageSource ToImageSource(CommonImages image)
        {
            return new BitmapImage(new Uri($"pack://application:,,,/FenveZa.Setup.Resources;component/Common/Images/{image}.png", UriKind.Absolute));
        }
    }
}
