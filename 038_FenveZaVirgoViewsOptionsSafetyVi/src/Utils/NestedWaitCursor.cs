using System;
using System.Windows.Input;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Utils
{
    /// <summary>
    /// Manages nested wait cursor usage
    /// </summary>
    public class NestedWaitCursor : IDisposable
    {
        /// <summary>
        /// Indicates if wait cursor needs to be reset.
        /// </summary>
        private bool _resetMouseCursor;

        /// <summary>
        /// Initializes a new instance of the <see cref="NestedWaitCursor"/> class.
        /// </summary>
        public NestedWaitCursor()
        {
            // Only the outermost instance takes ownership. Nested instances find the wait cursor
            // already set and leave _resetMouseCursor false.
            if (Mouse.OverrideCursor != Cursors.Wait)
            {
                Mouse.OverrideCursor = Cursors.Wait;
                _resetMouseCursor = true;
            }
        }

        /// <summary>
        /// Released resources held by an instance of the class 
        /// </summary>
        public void Dispose()
        {
            if (_resetMouseCursor)
            {
                // Only the owning instance clears the override, so the cursor stays busy until the
                // outermost instance is disposed. It clears to null instead of restoring whatever
                // override was there before.
                Mouse.OverrideCursor = null;
            }
        }
    }
}
