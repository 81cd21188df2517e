using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace FenveZa.Launchpad.Common
{
    /// <summary>
    /// Provides support for extended features of common classes.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// Returns a copy of the specified image with its attributes adjusted as specified.
        /// </summary>
        /// <param name="image">The original image to change attributes.</param>
        /// <param name="colorMatrix">The colorMatrix to use when redrawing.</param>
        /// <returns>A copy of the specified image with its attributes adjusted as specified.</returns>
        private static Bitmap ModifyImage(Image image, ColorMatrix colorMatrix)
        {
            // A null image yields null. That happens when the source image is null, before any
            // Bitmap is created.
            if (image == null) return null;

            // Create a new bitmap that we copy the image attributes to, with its size based on the original image size.
            Bitmap adjustedImage = new Bitmap(image.Width, image.Height);

            // Create a graphics object on the new image that we can use to copy color attributes from the original image.
            using (Graphics g = Graphics.FromImage(adjustedImage))
            {
                using (ImageAttributes imageAttributes = new ImageAttributes())
                {
                    // First we clear the matrix of any existing color transformations, so redrawing has no undesired effect.
                    imageAttributes.ClearColorMatrix();

                    // Now we copy the important modifications from the colorMatrix, including brightness and contrast.
                    imageAttributes.SetColorMatrix(colorMatrix);

                    // Finally we redraw the original image on a copy using the new attributes we signed up for.
                    g.DrawImage(
                        image,
                        new Rectangle(0, 0, image.Width, image.Height),
                        0,
                        0,
                        image.Width,
                        image.Height,
                        GraphicsUnit.Pixel,
                        imageAttributes);
                }
            }

            // Return the image that uses our modified attributes.
            return adjustedImage;
        }

        /// <summary>
        /// Returns the specified image with its attributes adjusted as specified.
        /// </summary>
        /// <param name="image">The original image to change attributes.</param>
        /// <param name="brightness">The brightness for the new image.</param>
        /// <param name="contrast">The contrast for the new image.</param>
        /// <returns>The specified image with its attributes adjusted as specified.</returns>
        public static Bitmap ModifyAttributes(this Image image, float brightness, float contrast)
        {
            // The fifth row of the matrix is added after scaling, so a brightness of 1.0 means no
            // shift. For example, 1.35 adds 0.35 to R, G and B, roughly 89 out of 255.
            var brightenedTo0 = brightness - 1.0f;
            // The contrast values on the diagonal scale R, G and B only, while alpha is kept at 1.
            // Contrast scales toward black rather than toward mid-grey.
            var attributes = new[] {
                new[] { contrast,  0, 0, 0, 0},
                new[] { 0, contrast,  0, 0, 0},
                new[] { 0, 0, contrast,  0, 0},
                new[] { 0, 0, 0, 1.0f, 0},
                new[] { brightenedTo0, brightenedTo0, brightenedTo0, 0f, 1}
            };
            var colorMatrix = new ColorMatrix(attributes);
            return ModifyImage(image, colorMatrix);
        }

        /// <summary>
        /// Returns the specified image resized to the new proportions as specified.
        /// </summary>
        /// <param name="image">The original image to change scale.</param>
        /// <param name="maxWidth">The maximum width for the new image.</param>
        /// <param name="maxHeight">The maximum height for the new image.</param>
        /// <returns>The specified image resized to the new proportions as specified.</returns>
        public static Image Resize(this Image image, int maxWidth, int maxHeight)
        {
            // Calculate the multipliers between the original image and where we would like the new image to end up.
            double widthMultiplier = (double)maxWidth / image.Width;
            // A zero width or height gives an infinite multiplier, and the result can then have a
            // size of zero.
            double heightMultiplier = (double)maxHeight / image.Height;

            // We don't want the image to stretch so we retain the smallest multiplier between the image sides.
            double minMultiplier = Math.Min(widthMultiplier, heightMultiplier);

            // Calculate the new width and height of the scaled image based on the original size.
            int newWidth = (int)(image.Width * minMultiplier);
            int newHeight = (int)(image.Height * minMultiplier);

            // Create a new bitmap that we copy the scaled image to with its final scaled size.
            Bitmap scaledImage = new Bitmap(newWidth, newHeight);

            // Create a graphics object from the scaled image that we can use to copy scaled image attributes from the first image.
            Graphics g = Graphics.FromImage(scaledImage);

            // Redraw the original image on a copy using the new attributes we signed up for.
            g.DrawImage(image, 0, 0, newWidth, newHeight);

            // Return the image that uses our modified attributes.
            return scaledImage;
        }

        /// <summary>
        /// Returns a copy of the specified image with its attributes adjusted as specified.
        /// </summary>
        /// <param name="image">The original image to change attributes.</param>
        /// <returns>A copy of the specified image with its attributes adjusted as specified.</returns>
        public static Bitmap Grayscale(this Image image)
        {
            // Each column sums the weighted luminance 0.3 R + 0.59 G + 0.11 B into every output
            // channel. Alpha is left unchanged.
            var colorMatrix = new ColorMatrix(new[]
                {
                    new[] { 0.3f,  0.3f, 0.3f, 0.0f, 0.0f},
                    new[] { 0.59f,  0.59f, 0.59f, 0.0f, 0.0f},
                    new[] { 0.11f, 0.11f, 0.11f, 0.0f, 0.0f},
                    new[] { 0.0f, 0.0f, 0.0f, 1.0f, 0.0f},
                    new[] { 0.0f, 0.0f, 0.0f, 0.0f, 1.0f},
                });
            return ModifyImage(image, colorMatrix);
        }
    }
}
