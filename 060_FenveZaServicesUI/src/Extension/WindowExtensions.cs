/*
 * Extension methods that hide a WPF window's title-bar buttons by clearing bits of its native
 * window style. Each public method passes DisableButtons a mask with only the chosen bits cleared.
 * DisableButtons reads the current style, ANDs it with the mask and writes it back, so all other
 * bits are kept. The window's native handle must already exist.
 */
#region Using directives

using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

#endregion

namespace FenveZa.Services.UI.Extension
{
    public static class WindowExtensions
    {
        private const int GWL_STYLE = -16;

        private const int WS_MAXIMIZEBOX = 0x10000;
        private const int WS_MINIMIZEBOX = 0x20000;
        private const int WS_SYSMENU = 0x80000;

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hwnd, int index);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hwnd, int index, int value);

        public static void DisableMinimizeAndMaximizeButtons(this Window window)
        {
            DisableButtons(window, ~(WS_MINIMIZEBOX | WS_MAXIMIZEBOX));
        }

        public static void DisableMinimizeButton(this Window window)
        {
            DisableButtons(window, ~WS_MINIMIZEBOX);
        }

        public static void DisableMaximiseButton(this Window window)
        {
            DisableButtons(window, ~WS_MAXIMIZEBOX);
        }

        public static void DisableCloseButton(this Window window)
        {
            // Clearing WS_SYSMENU removes the whole system menu, which also hides the minimize and
            // maximize buttons.
            DisableButtons(window, ~WS_SYSMENU);
        }

        private static void DisableButtons(Window window, int value)
        {
            var hwnd = new WindowInteropHelper(window).Handle;
            var windowLong = GetWindowLong(hwnd, GWL_STYLE);
            SetWindowLong(hwnd, GWL_STYLE, windowLong & value);
        }
    }
}
