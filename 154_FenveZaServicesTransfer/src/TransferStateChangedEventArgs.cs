/*
 * Event arguments that hold a single TransferState, set once at construction and read-only
 * afterwards.
 */
using System;

namespace FenveZa.Services.Transfer
{
    public class TransferStateChangedEventArgs : EventArgs
    {
        public TransferStateChangedEventArgs(TransferState newTransferState)
        {
            NewTransferState = newTransferState;
        }

        public TransferState NewTransferState { get; }
    }
}
