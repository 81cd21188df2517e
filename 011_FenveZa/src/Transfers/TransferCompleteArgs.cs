/*
 * Event data for a finished transfer job; Result is read from the job on each access.
 */
using System;

namespace FenveZa.Transfers {
    public class TransferCompleteArgs : EventArgs {
        public TransferCompleteArgs(ITransferJob job) {
            Job = job;
        }

        public TransferResult Result {
            get { return Job.Result; }
        }

        public ITransferJob Job { get; }
    }
}
