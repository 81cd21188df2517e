using System;

namespace FenveZa.Virgo.ProjectActivity.Dialogs.Events
{
    /// <summary>
    /// Event Arguments that are posted when a dialog view model has closed. Contains a flag <see cref="IsOkayed"/> depending
    /// </summary>
    public class DialogClosedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DialogClosedEventArgs"/> class.
        /// </summary>
        /// <param name="isOkayed">True if the user has selected an okay/save/etc. button (i.e.not cancel)</param>
        public DialogClosedEventArgs(bool isOkayed)
        {
            // False covers every non-confirming close, including closing the window directly as
            // well as Cancel.
            IsOkayed = isOkayed;
        }

        #region properties
        /// <summary>
        /// Gets a value idenifying whether the user has clicked an okay/save/etc. button (i.e. not a cancel button)
        /// </summary>
        public bool IsOkayed { get; private set; }
        #endregion
    }
}
