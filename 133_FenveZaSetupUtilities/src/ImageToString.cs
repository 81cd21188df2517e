namespace FenveZa.Setup.Utilities
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;

    /// <summary>
    /// Image to String conversion class.
    /// </summary>
    public class ImageToString
    {
        /// <summary>
        /// Converts the specified image to a string.
        /// </summary>
        /// <param name="I">The image to convert.</param>
        /// <returns>The image represented as a string.</returns>
        public static string ToString(Image I)
        {
            try
            {
                // Saves the image as bytes through its type converter and Base64-encodes them. Any
                // failure, null input included, returns an empty string rather than throwing.
                return Convert.ToBase64String((byte[])TypeDescriptor.GetConverter(typeof(Image)).ConvertTo(I, typeof(byte[])));
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Converts the specified string to an image.
        /// </summary>
        /// <param name="Str">The string to convert.</param>
        /// <returns>A bitmap of the specified string value.</returns>
        public static Image ToImage(string Str)
        {
            try
            {
                // The stream is not disposed, because an Image made from a stream needs that
                // stream for as long as the image lives.
                return Image.FromStream(new MemoryStream(Convert.FromBase64String(Str)));
            }
            catch (Exception)
            {
                // Bad Base64 or bytes that are not an image both give null.
                return null;
            }
        }
    }
}
