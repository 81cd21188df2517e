using System;
using FenveZa.Devices;

namespace FenveZa.Virgo.ProjectActivity.Drives.Events
{
    /// <summary>
    /// Success is derived rather than passed in, so an empty failure string still counts as a
    /// failure.
    /// </summary>
    public class OnlineTransitionEventArgs : EventArgs
    {
        /// <summary>
        /// The drive that transitioned to an online state.
        /// </summary>
        public IDrive Drive { get; private set; }

        /// <summary>
        /// When a transition failes this is the reason as to why. If the transition is successful this will be <c>null</c>.
        /// </summary>
        public string FailureReason { get; private set; }

        /// <summary>
        /// Whether the transition was successful.
        /// </summary>
        public bool Success { get; private set; }


        /// <summary>
        /// Constructs a new instance of <see cref="OnlineTransitionEventArgs"/> with the gven drive and failure reason.
        /// </summary>
        /// <param name="drive">The drive that was transitioned online.</param>
        /// <param name="failureReason">The reason the tansition failed.</param>
        public OnlineTransitionEventArgs(IDrive drive, string failureReason)
        {
            Drive = drive;
            FailureReason = failureReason;
            // Only a null reason means success; for example, "" gives Success == false.
            Success = failureReason == null;
        }
    }
}
