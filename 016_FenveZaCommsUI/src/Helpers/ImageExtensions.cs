/*
 * Converts a System.Drawing image into a WPF ImageSource by encoding it as PNG into a memory
 * stream and loading a BitmapImage from that stream. The stream is rewound before it is assigned
 * because Save leaves its position at the end, and BitmapImage reads from the current position.
 */
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing.Imaging;
using System.IO;

namespace FenveZa.Comms.UI.Helpers
{
    public static class ImageExtensions
    {
        public static ImageSource ToImageSource(this System.Drawing.Image image)
        {
            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            MemoryStream memoryStream = new MemoryStream();
            image.Save(memoryStream, ImageFormat.Png);
            memoryStream.Seek(0, System.IO.SeekOrigin.Begin);
            bitmapImage.StreamSource = memoryStream;
            bitmapImage.EndInit();

            return bitmapImage;
        }
    }
}
