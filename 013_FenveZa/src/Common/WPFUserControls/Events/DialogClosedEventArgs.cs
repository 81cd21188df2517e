/*
 * Event data for a closed dialog, holding a confirmation flag set once by the constructor.
 */
using System;

namespace FenveZa.Common.WPFUserControls.Events
{
    public class DialogClosedEventArgs : EventArgs
    {

        public DialogClosedEventArgs(bool isConfirmed)
        {
            IsConfirmed = isConfirmed;
        }

        public bool IsConfirmed { get; private set; }

    }
}
