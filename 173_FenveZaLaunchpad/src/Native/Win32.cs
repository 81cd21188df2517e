/*
 * Declares the Win32 structures and user32/gdi32 imports for pushing a per-pixel alpha bitmap onto
 * a layered window. UpdateLayeredWindow reads its pixels from a source device context, so the
 * bitmap has to be selected into a memory DC made with CreateCompatibleDC from a screen DC that
 * GetDC returns. SelectObject returns the object that was selected before, so it can be put back
 * before DeleteDC and DeleteObject free the memory DC and the bitmap, and ReleaseDC gives back the
 * screen DC.
 */
using System;
using System.Runtime.InteropServices;

namespace FenveZa.Launchpad.Native
{
    /// <summary>
    /// GDI and window calls used to push a per-pixel alpha bitmap onto a layered window.
    /// </summary>
    internal static class Win32
    {
        /// <summary>
        /// Sequential layout gives two consecutive ints, the same as the native SIZE that
        /// UpdateLayeredWindow takes by reference.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct Size
        {
            public int cx;
            public int cy;

            public Size(int cx, int cy)
            {
                this.cx = cx;
                this.cy = cy;
            }
        }

        /// <summary>
        /// Two consecutive ints matching native POINT; used for the window's destination position
        /// and the source origin in the memory DC.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct Point
        {
            public int x;
            public int y;

            public Point(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        }

        /// <summary>
        /// Pack = 1 keeps the four bytes back to back with no padding, matching the native
        /// BLENDFUNCTION that UpdateLayeredWindow reads through its pointer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct BLENDFUNCTION
        {
            public byte BlendOp;
            public byte BlendFlags;
            public byte SourceConstantAlpha;
            public byte AlphaFormat;
        }

        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error report why a false return happened;
        /// ExactSpelling binds the export name exactly, with no A or W suffix lookup.
        /// </summary>
        [DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
        public static extern bool UpdateLayeredWindow(IntPtr hwnd, IntPtr hdcDst, ref Point pptDst, ref Size psize, IntPtr hdcSrc, ref Point pprSrc, int crKey, ref BLENDFUNCTION pblend, int dwFlags);

        [DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
        public static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll", ExactSpelling = true)]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
        public static extern IntPtr CreateCompatibleDC(IntPtr hDC);

        [DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
        public static extern bool DeleteDC(IntPtr hdc);

        [DllImport("gdi32.dll", ExactSpelling = true)]
        public static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);

        [DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
        public static extern bool DeleteObject(IntPtr hObject);
    }
}
