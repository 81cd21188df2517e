/*
 * Declares a job built from other jobs. It exposes the child sequence, the job currently active,
 * and an event whose arguments carry the old and new job; those arguments also have a constructor
 * that takes a TransferState for this case.
 */
using System;
using System.Collections.Generic;

namespace FenveZa.Services.Transfer
{
    public interface ICompoundTransferJob : ITransferJob
    {
        event EventHandler<TransferJobChangedEventArgs> ActiveJobChanged;

        IEnumerable<ITransferJob> Jobs { get; }

        ITransferJob ActiveJob { get; }
    }
}
