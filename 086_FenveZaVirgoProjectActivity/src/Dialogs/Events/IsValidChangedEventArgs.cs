using System;

namespace FenveZa.Virgo.ProjectActivity.Dialogs.Events
{
    /// <summary>
    /// Event arguments for the "IsValidChanged" events occuring when changing the "IsValid" of <see cref="IDialogControl"/>.
    /// </summary>
    /// <seealso cref="IDialogControl" />
    public class IsValidChangedEventArgs : EventArgs
    {
        #region properties
        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        /// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
        public bool IsValid { get; private set; }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="IsValidChangedEventArgs"/> class.
        /// </summary>
        /// <param name="isValid">if set to <c>true</c> the accompanying <see cref="IDialogControl"/> is considered valid.</param>
        public IsValidChangedEventArgs(bool isValid)
        {
            // Carries the new validity state only, not the previous one.
            IsValid = isValid;
        }
    }
}
