/*
 * Lets XAML set a bool on a Window that, once the window's native handle exists, clears the
 * system-menu bit of the window style through user32. Clearing that bit also removes the title-bar
 * buttons.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace FenveZa.Common.Utils.UI.Behaviours
{
    /// <summary>
    /// Attached property that removes a window's title bar buttons (system menu) once its handle exists.
    /// </summary>
    public static class HideWindowButtonsBehaviour
    {
        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 0x80000;

        public static readonly DependencyProperty HideWindowButtonsProperty = DependencyProperty.RegisterAttached(
            "HideWindowButtons", typeof(bool), typeof(HideWindowButtonsBehaviour), new PropertyMetadata(false, OnHideWindowButtonsChanged));

        public static bool GetHideWindowButtons(DependencyObject obj) => (bool)obj.GetValue(HideWindowButtonsProperty);

        public static void SetHideWindowButtons(DependencyObject obj, bool value) => obj.SetValue(HideWindowButtonsProperty, value);

        private static void OnHideWindowButtonsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only Window targets set to true are handled. The style changes when
            // SourceInitialized fires, because the native handle does not exist before then.
            if (d is Window window && (bool)e.NewValue)
            {
                window.SourceInitialized += (s, a) =>
                {
                    IntPtr hwnd = new WindowInteropHelper(window).Handle;
                    // Reads the current style, clears only the WS_SYSMENU bit and writes it back,
                    // so all other style bits are kept.
                    SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);
                };
            }
        }

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
    }
}
