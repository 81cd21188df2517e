/*
 * Event data for a switch from one transfer job to another, carrying either a manager state or a
 * compound job state.
 */
using System;

namespace FenveZa.Transfers {
    public class TransferJobChangedEventArgs : EventArgs {
        public TransferJobChangedEventArgs(ITransferJob oldJob, ITransferJob newJob, TransferManagerState state) {
            OldJob = oldJob;
            NewJob = newJob;
            State = state;
        }

        /// <summary>
        /// Each constructor sets only one of the two state properties; the other keeps its enum
        /// default of zero.
        /// </summary>
        public TransferJobChangedEventArgs(ITransferJob oldJob, ITransferJob newJob, TransferState state) {
            OldJob = oldJob;
            NewJob = newJob;
            CompoundJobState = state;
        }

        public ITransferJob NewJob { get; private set; }

        public ITransferJob OldJob { get; private set; }

        public TransferManagerState State { get; private set; }

        public TransferState CompoundJobState { get; private set; }
    }
}
