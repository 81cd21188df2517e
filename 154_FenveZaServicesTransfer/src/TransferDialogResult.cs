/*
 * Pairs a dialog-driven job with its result.
 */
using System.Runtime.CompilerServices;

namespace FenveZa.Services.Transfer
{
    public class TransferDialogResult
    {
        public TransferDialogResult(ITransferJob job)
        {
            Job = job;
            // Copies the job's Result once, here. A null job gives Failed, and later changes to
            // the job do not show up in this value.
            Result = job != null ? job.Result : TransferResult.Failed;
        }

        public TransferResult Result { get; }

        public ITransferJob Job { get; }
    }
}
