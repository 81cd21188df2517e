/*
 * Imports the user32 SetWindowPos call, which moves, resizes or restacks a window in one call as
 * its flags direct.
 */
using System;
using System.Runtime.InteropServices;

namespace FenveZa.Launchpad.Native
{
    /// <summary>
    /// Window placement calls.
    /// </summary>
    internal static class User32
    {
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint uFlags);
    }
}
