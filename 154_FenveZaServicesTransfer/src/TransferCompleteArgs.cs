/*
 * Event arguments that name the transfer job behind ISimpleTransferDialog.TransferComplete.
 */
using System;

namespace FenveZa.Services.Transfer
{
    public class TransferCompleteArgs : EventArgs
    {
        public TransferCompleteArgs(ITransferJob job)
        {
            Job = job;
        }

        /// <summary>
        /// Reads the job's Result on each access instead of copying it.
        /// </summary>
        public TransferResult Result
        {
            get { return Job.Result; }
        }

        public ITransferJob Job { get; }
    }
}
