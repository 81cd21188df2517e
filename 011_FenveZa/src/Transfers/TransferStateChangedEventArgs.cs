/*
 * Event data carrying the transfer state that a transfer has just entered.
 */
using System;

namespace FenveZa.Transfers {
    public class TransferStateChangedEventArgs : EventArgs {
        public TransferStateChangedEventArgs(TransferState newTransferState) {
            NewTransferState = newTransferState;
        }

        public TransferState NewTransferState { get; }
    }
}
