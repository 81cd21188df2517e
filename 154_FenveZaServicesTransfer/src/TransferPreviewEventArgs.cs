/*
 * Event arguments that carry one PreviewResult, the argument type of
 * ITransferJob.PreviewCompleted.
 */
using System;
using System.Runtime.CompilerServices;

namespace FenveZa.Services.Transfer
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
