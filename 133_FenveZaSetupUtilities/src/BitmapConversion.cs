namespace FenveZa.Setup.Utilities
{
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// A static class that provides methods to convert between different bitmap formats.
    /// </summary>
    public static class BitmapConversion
    {
        /// <summary>
        /// Converts a BitmapSource to a Bitmap.
        /// </summary>
        /// <param name="bitmapsource">The BitmapSource to convert.</param>
        /// <returns>The converted Bitmap.</returns>
        public static Bitmap ToWinFormsBitmap(BitmapSource bitmapsource)
        {
            using (var stream = new MemoryStream())
            {
                // BMP keeps the frame free of lossy compression, though the alpha channel may not
                // survive the trip.
                BmpBitmapEncoder bitmapEncoder = new BmpBitmapEncoder();
                bitmapEncoder.Frames.Add(BitmapFrame.Create(bitmapsource));
                bitmapEncoder.Save(stream);

                // The Bitmap read from a stream depends on that stream staying open, so it is
                // copied into a new Bitmap that owns its pixels before the stream is disposed.
                using (var bitmap = new Bitmap(stream))
                {
                    return new Bitmap(bitmap);
                }
            }
        }

        /// <summary>
        /// Converts a Bitmap object to a BitmapSource object.
        /// </summary>
        /// <param name="bitmap">The Bitmap object to convert.</param>
        /// <returns>The converted BitmapSource object.</returns>
        public static BitmapSource ToWpfBitmap(Bitmap bitmap)
        {
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);

                // Save leaves the position at the end, and without this rewind the decoder would
                // start reading from there and find nothing.
                stream.Position = 0;
                BitmapImage result = new BitmapImage();
                result.BeginInit();
                // OnLoad reads the whole image during EndInit, so the stream can be disposed when
                // the using block ends.
                result.CacheOption = BitmapCacheOption.OnLoad;
                result.StreamSource = stream;
                result.EndInit();
                // Freezing makes the image read-only so that it can be used from threads other
                // than the one that created it.
                result.Freeze();

                return result;
            }
        }
    }
}
