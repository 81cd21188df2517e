/*
 * Event data carrying the result of a transfer preview, set once at construction.
 */
using System;

namespace FenveZa.Transfers
{
    public class TransferPreviewEventArgs : EventArgs
    {
        public TransferPreviewEventArgs(PreviewResult result)
        {
            Result = result;
        }

        public PreviewResult Result { get; private set; }
    }
}
