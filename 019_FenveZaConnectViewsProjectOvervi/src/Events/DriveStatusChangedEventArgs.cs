namespace FenveZa.Connect.Views.ProjectOverview.Events
{
    using System;

    /// <summary>
    /// Indicates whether the drive is connected or disconnected when the HasOnlineDrive property changes.
    /// </summary>
    public class DriveStatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets a value indicating whether the drive is connected.
        /// </summary>
        public bool IsOnline { get; }

        /// <summary>
        /// Initializes a new instance of the <seealso cref="DriveStatusChangedEventArgs"/> class.
        /// </summary>
        /// <param name="isOnline">A flag indicating whether connected or disconnected.</param>
        public DriveStatusChangedEventArgs(bool isOnline)
        {
            // The online flag is fixed at construction. Each status change needs a new instance.
            this.IsOnline = isOnline;
        }
    }
}
