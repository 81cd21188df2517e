/*
 * Declares a queue of transfer jobs with a manager state, an active job and a queued count. Jobs
 * are added or enqueued for an int result and can be looked up by queue id. Kick, Pause, Resume,
 * cancel-all and clear-completed control the queue, and RetainCompletedJobs is settable.
 */
using System;
using System.Collections.Generic;

namespace FenveZa.Services.Transfer
{
    public interface ITransferManager
    {
        ITransferJob ActiveJob { get; }

        TransferManagerState State { get; }

        int NumberOfJobsQueued { get; }

        IEnumerable<ITransferJob> Jobs { get; }

        bool RetainCompletedJobs { get; set; }

        int AddJob(ITransferJob job);

        int EnqueueJob(ITransferJob job);

        void Kick();

        void Pause();

        void Resume();

        void CancelAllJobs();

        void ClearCompletedJobs();

        ITransferJob GetJobByQueueId(int id);

        event EventHandler<EventArgs> StateChanged;

        event EventHandler<TransferJobChangedEventArgs> ActiveJobChanged;
    }
}
