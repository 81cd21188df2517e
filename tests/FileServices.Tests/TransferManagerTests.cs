/*
 * Checks that TransferManager runs queued jobs one after another and returns to idle with no
 * active job. It also checks that cancelling an empty queue does not stop a later job from
 * running.
 */
using System.Linq;
using FenveZa.Services.Transfer.TransferManager;
using FenveZa.Transfers;
using Xunit;

namespace FileServices.Tests
{
    public class TransferManagerTests
    {
        [Fact]
        public void QueuedJobsRunInTurnAndManagerGoesIdle()
        {
            // RetainCompletedJobs keeps finished jobs in Jobs, which the last assertion needs.
            var manager = new TransferManager { RetainCompletedJobs = true };
            var first = new CompoundJob();
            var second = new CompoundJob();

            manager.EnqueueJob(first);
            manager.EnqueueJob(second);
            Assert.Equal(2, manager.NumberOfJobsQueued);
            // Enqueueing alone runs nothing; both jobs are finished by the time Kick returns.
            manager.Kick();

            Assert.Equal(TransferState.Completed, first.State);
            Assert.Equal(TransferResult.Success, second.Result);
            Assert.Equal(TransferManagerState.Idle, manager.State);
            Assert.Null(manager.ActiveJob);
            Assert.Equal(new ITransferJob[] { first, second }, manager.Jobs.ToArray());
        }

        [Fact]
        public void JobAddedAfterCancellingAnIdleQueueStillRuns()
        {
            var manager = new TransferManager();
            var job = new CompoundJob();

            manager.CancelAllJobs();
            // AddJob, unlike EnqueueJob, starts the job at once: it has completed when AddJob
            // returns.
            manager.AddJob(job);

            Assert.Equal(TransferState.Completed, job.State);
            Assert.Equal(TransferResult.Success, job.Result);
            Assert.Equal(TransferManagerState.Idle, manager.State);
        }
    }
}
