namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Events
{
    using System;

    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Options;

    /// <summary>
    /// The Drive Mode Changed Event Args.
    /// </summary>
    public class DriveModeChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DriveModeChangedEventArgs"/> class.
        /// </summary>
        /// <param name="newDriveMode">The new setting.</param>
        public DriveModeChangedEventArgs(DriveModeType newDriveMode)
        {
            this.NewDriveMode = newDriveMode;
        }

        /// <summary>
        /// Gets the NewDriveMode.
        /// </summary>
        public DriveModeType NewDriveMode { get; private set; }
    }
}
