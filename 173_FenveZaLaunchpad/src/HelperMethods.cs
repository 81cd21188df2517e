/*
 * Provides extension helpers: a generic Clamp, and conversion of a bitmap into a managed Icon that
 * frees the temporary native icon handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace FenveZa.Launchpad
{
    public static class HelperMethods
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        extern static bool DestroyIcon(IntPtr handle);

        /// <summary>
        /// Returns min when val is below it, max when above, and val otherwise; for example,
        /// 300.Clamp(0, 255) is 255. Min is tested first, so when min exceeds max, a value below
        /// min still yields min.
        /// </summary>
        public static T Clamp<T>(this T val, T min, T max) where T : IComparable<T>
        {
            if (val.CompareTo(min) < 0)
            {
                return min;
            }
            else if (val.CompareTo(max) > 0)
            {
                return max;
            }
            return val;
        }

        public static Icon ToIcon(this Image image)
        {
            // The cast throws InvalidCastException for images that are not bitmaps.
            return ToIcon((Bitmap)image);
        }
        public static Icon ToIcon(this Bitmap image)
        {
            // Icon.FromHandle does not take ownership of the handle, so the icon is cloned and the
            // native handle is released with DestroyIcon.
            IntPtr Hicon = image.GetHicon();
            Icon icn = Icon.FromHandle(Hicon);
            Icon iconCopy = (Icon)icn.Clone();
            DestroyIcon(icn.Handle);

            return iconCopy;
        }
    }
}
