using System;
using System.Windows.Input;

namespace FenveZa.UICommon.WPFCustomControls
{
    /// <summary>
    /// Shows the wait cursor for the lifetime of the instance (use it in a using block); disposing puts back the
    /// cursor that was shown before.
    /// </summary>
    public sealed class WaitCursor : IDisposable
    {
        private readonly Cursor _previousCursor;

        public WaitCursor()
        {
            _previousCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
        }

        public void Dispose()
        {
            Mouse.OverrideCursor = _previousCursor;
        }
    }
}
