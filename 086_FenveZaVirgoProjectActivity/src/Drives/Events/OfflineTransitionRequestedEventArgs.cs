using System;
using FenveZa.Devices;

namespace FenveZa.Virgo.ProjectActivity.Drives.Events
{
    /// <summary>
    /// Handlers can veto going offline by setting Block; the object is shared, so any handler's
    /// change is seen by the caller.
    /// </summary>
    public class OfflineTransitionRequestedEventArgs : EventArgs
    {
        /// <summary>
        /// The drive transition applies to.
        /// </summary>
        public IDrive Drive { get; }

        /// <summary>
        /// Blocks the transition from happening. Defaults to <c>false</c>.
        /// </summary>
        public bool Block { get; set; }

        /// <summary>
        /// When blocking a transition this may be display to the user. If the reason is unknown the action may display a default message.
        /// </summary>
        public string BlockReason { get; set; }

        /// <summary>
        /// Constructs a new instance of <see cref="OfflineTransitionRequestedEventArgs"/> with the given drive.
        /// </summary>
        /// <param name="drive">The drive this transition applies to.</param>
        public OfflineTransitionRequestedEventArgs(IDrive drive)
        {
            Drive = drive;
            Block = false;
            // BlockReason may stay null even when Block is true, in which case a default message
            // may be shown.
            BlockReason = null;
        }
    }
}
