/*
 * Carries a processor's new overall status to OverallStatusUpdated subscribers.
 */
using System;
using FenveZa.Packages.Enums;

namespace FenveZa.Packages.Events
{
    public class StatusUpdatedEventArgs : EventArgs
    {
        public Status NewStatus { get; }

        public StatusUpdatedEventArgs(Status newStatus)
        {
            NewStatus = newStatus;
        }
    }
}
