// Stand-in for the MouseKeyHook package (Gma.System.MouseKeyHook, not served): application-wide key events only,
// taken from the UI thread's window messages instead of a Windows hook.
using System;
using System.Windows.Forms;
using System.Windows.Interop;

namespace Gma.System.MouseKeyHook
{
    public interface IKeyboardMouseEvents : IDisposable
    {
        event KeyEventHandler KeyDown;
        event KeyEventHandler KeyUp;
    }

    public static class Hook
    {
        /// <summary>Key events of every window on the calling (UI) thread.</summary>
        public static IKeyboardMouseEvents AppEvents()
        {
            return new AppKeyEvents();
        }

        private sealed class AppKeyEvents : IKeyboardMouseEvents
        {
            private const int WM_KEYDOWN = 0x100, WM_KEYUP = 0x101, WM_SYSKEYDOWN = 0x104, WM_SYSKEYUP = 0x105;

            public event KeyEventHandler KeyDown;
            public event KeyEventHandler KeyUp;

            public AppKeyEvents()
            {
                ComponentDispatcher.ThreadFilterMessage += OnThreadFilterMessage;
            }

            private void OnThreadFilterMessage(ref MSG msg, ref bool handled)
            {
                var message = msg.message;
                var handler = message == WM_KEYDOWN || message == WM_SYSKEYDOWN ? KeyDown
                    : message == WM_KEYUP || message == WM_SYSKEYUP ? KeyUp : null;
                if (handler == null) return;
                var args = new KeyEventArgs((Keys)(int)msg.wParam | Control.ModifierKeys);
                handler(this, args);
                handled |= args.Handled;
            }

            public void Dispose()
            {
                ComponentDispatcher.ThreadFilterMessage -= OnThreadFilterMessage;
            }
        }
    }
}
