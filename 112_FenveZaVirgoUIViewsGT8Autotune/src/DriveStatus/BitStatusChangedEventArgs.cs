/*
 * Event arguments that carry one boolean, the new status, which is set when the object is
 * constructed.
 */
using System;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.DriveStatus
{
    public class BitStatusChangedEventArgs : EventArgs
    {
        public BitStatusChangedEventArgs(bool newStatus)
        {
            NewStatus = newStatus;
        }

        public bool NewStatus { get; private set; }
    }
}
