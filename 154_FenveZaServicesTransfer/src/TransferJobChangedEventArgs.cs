/*
 * Reports a switch from one active job to another, either from the transfer manager or inside a
 * compound job.
 */
using System;

namespace FenveZa.Services.Transfer
{
    public class TransferJobChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Manager form: this sets State and leaves CompoundJobState at its default, Unknown.
        /// </summary>
        public TransferJobChangedEventArgs(ITransferJob oldJob, ITransferJob newJob, TransferManagerState state)
        {
            OldJob = oldJob;
            NewJob = newJob;
            State = state;
        }

        /// <summary>
        /// Compound job form: this sets CompoundJobState and leaves State at its default, Stopped,
        /// so a reader must know which source raised the event.
        /// </summary>
        public TransferJobChangedEventArgs(ITransferJob oldJob, ITransferJob newJob, TransferState state)
        {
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
