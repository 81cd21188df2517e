using System;
using System.Collections.Generic;
using FenveZa.Devices;

namespace FenveZa.Transfers
{
    /// <summary>
    /// Interface required for Transfer Manager that handles queuing transfer jobs
    /// </summary>
	public interface ITransferManager
	{
	    /// <summary>
	    /// The current job being executed, or null for none.
	    /// </summary>
	    ITransferJob ActiveJob { get; }
        /// <summary>
        /// State of the queue as a whole, separate from the state of any one job.
        /// </summary>
        TransferManagerState State { get; }

        /// <summary>
		/// How many jobs are queued
		/// </summary>
		int NumberOfJobsQueued { get; }

        /// <summary>
        /// Job list
        /// </summary>
        IEnumerable<ITransferJob> Jobs { get; }
        /// <summary>
        /// When true, finished jobs stay in Jobs until ClearCompletedJobs is called.
        /// </summary>
        bool RetainCompletedJobs { get; set; }

	    /// <summary>
	    /// Queue a new job
	    /// </summary>
	    int AddJob(ITransferJob job);
        /// <returns>-1 for not added because already queued</returns>
        int EnqueueJob(ITransferJob job);

        /// <summary>
        /// Kick prompts the manager to resume processing its queue.
        /// </summary>
        void Kick();
        void Pause();
        void Resume();
        /// <summary>
        /// Cancels every queued job.
        /// </summary>
        void CancelAllJobs();
        void ClearCompletedJobs();

        /// <summary>
        /// Looks up a job by the QueueId assigned to it.
        /// </summary>
        ITransferJob GetJobByQueueId(int id);

        event EventHandler<EventArgs> StateChanged;
        /// <summary>
        /// Raised when ActiveJob changes.
        /// </summary>
        event EventHandler<TransferJobChangedEventArgs> ActiveJobChanged;
    }
}
