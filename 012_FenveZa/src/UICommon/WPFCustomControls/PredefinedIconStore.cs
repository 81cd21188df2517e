using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using FenveZa.Common.Utils;

namespace FenveZa.UICommon.WPFCustomControls
{
    /// <summary>
    /// Provides access to a store of predefined icons in various sizes.
    /// </summary>
    public static class PredefinedIconStore
    {
        /// <summary>
        /// The cache of icons with 16x16 size.
        /// </summary>
        private static Dictionary<PredefinedIcons, BitmapImage> _image16Cache = new Dictionary<PredefinedIcons, BitmapImage>();

        /// <summary>
        /// The cache of icons with 32x32 size.
        /// </summary>
        private static Dictionary<PredefinedIcons, BitmapImage> _image32Cache = new Dictionary<PredefinedIcons, BitmapImage>();

        /// <summary>
        /// Gets the 16x16 icon of type specified.
        /// </summary>
        public static Uri GetIcon16(PredefinedIcons icon)
        {
            // None has no image and returns null.
            if (icon == PredefinedIcons.None)
                return null;

            // Ok and Cancel have no images of their own and use the Tick and Cross files.
            if (icon == PredefinedIcons.Ok)
                icon = PredefinedIcons.Tick;
            else if (icon == PredefinedIcons.Cancel)
                icon = PredefinedIcons.Cross;

            // The file name is the enum name, e.g. Images/16x16/Tick.png.
            return PackUriHelper.CreateAssemblyRelativeUri("Images/16x16/" + icon + ".png");
        }

        /// <summary>
        /// Gets the 16x16 icon of type specified.
        /// </summary>
        public static ImageSource GetIconImage16(PredefinedIcons icon)
        {
            if (icon == PredefinedIcons.None)
                return null;

            if (icon == PredefinedIcons.Ok)
                icon = PredefinedIcons.Tick;
            else if (icon == PredefinedIcons.Cancel)
                icon = PredefinedIcons.Cross;

            // The cache key is taken after aliasing, so Ok and Tick share one entry. The
            // dictionary has no locking, so calls must come from one thread at a time.
            if (_image16Cache.TryGetValue(icon, out var toReturn))
                return toReturn;

                // Not previously fetched, get it now...
            toReturn = new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("Images/16x16/" + icon + ".png"));
            _image16Cache.Add(icon, toReturn);

            return toReturn;
        }

        /// <summary>
        /// Gets the 32x32 icon of type specified.
        /// </summary>
        public static Uri GetIcon32(PredefinedIcons icon)
        {
            if (icon == PredefinedIcons.None)
                return null;

            if (icon == PredefinedIcons.Ok)
                icon = PredefinedIcons.Tick;
            else if (icon == PredefinedIcons.Cancel)
                icon = PredefinedIcons.Cross;

            return PackUriHelper.CreateAssemblyRelativeUri("Images/32x32/" + icon + ".png");
        }

        /// <summary>
        /// Gets the 32x32 icon of type specified.
        /// </summary>
        public static ImageSource GetIconImage32(PredefinedIcons icon)
        {
            if (icon == PredefinedIcons.None)
                return null;

            if (icon == PredefinedIcons.Ok)
                icon = PredefinedIcons.Tick;
            else if (icon == PredefinedIcons.Cancel)
                icon = PredefinedIcons.Cross;

            // The cache key is taken after aliasing, so Cancel and Cross share one entry.
            if (_image32Cache.TryGetValue(icon, out var toReturn))
                return toReturn;
            // Not previously fetched, get it now...
            toReturn = new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("Images/32x32/" + icon + ".png"));
            _image32Cache.Add(icon, toReturn);
            return toReturn;
        }
    }
}
