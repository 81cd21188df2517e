/*
 * Carries the item that has just become active; NewTransferItem is null when the processor runs
 * out of items and clears its active item.
 */
using System;

namespace FenveZa.Services.TransferManager.UI.Advanced
{
    internal class TransferItemChangedEventArgs : EventArgs
    {
        private readonly TransferItem _newTransferItem;

        public TransferItemChangedEventArgs(TransferItem newTransferItem)
        {
            _newTransferItem = newTransferItem;
        }

        public TransferItem NewTransferItem
        {
            get
            {
                return _newTransferItem;
            }
        }
    }
}
