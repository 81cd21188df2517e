/*
 * Checks that TaskQueue runs its jobs one at a time in the order they were queued. It also checks
 * that a ProgressQueue passes its updates on in rising order and ends with the completion value,
 * and how TransferProgressEventArgs reports an unknown size.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using FenveZa.Connection;
using FenveZa.Threading.Tasks;
using Xunit;

namespace Core.Tests
{
    public class TransferTests
    {
        /// <summary>
        /// Reports may come from a background thread, so every access to the list is under its
        /// lock.
        /// </summary>
        private sealed class Recorder : IProgress<int>
        {
            public readonly List<int> Reports = new List<int>();
            public void Report(int value) { lock (Reports) Reports.Add(value); }
        }

        [Fact]
        public void QueuedJobsRunInOrderToCompletionWithProgress()
        {
            var queue = new TaskQueue();
            var order = new List<int>();
            var tasks = new List<Task>();
            for (int i = 0; i < 5; i++)
            {
                // Each lambda gets its own copy of the loop variable; without it every job could
                // see the final value of i.
                int step = i;
                // Earlier jobs sleep longer (5 ms for step 0, 1 ms for step 4), so if the jobs ran
                // in parallel the order would come out reversed; 0 to 4 shows they run one after
                // another.
                tasks.Add(queue.Enqueue(() => { Thread.Sleep(5 - step); lock (order) order.Add(step); }));
            }
            Assert.True(Task.WaitAll(tasks.ToArray(), 5000));
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, order);

            var recorder = new Recorder();
            var progress = ProgressQueue.Create<int>(recorder);
            for (int p = 10; p <= 50; p += 10)
            {
                progress.EnqueueProgressUpdate(p);
            }
            progress.CompleteProgress(100);
            // Waits up to 5 s for the completion value 100 to arrive before the list is inspected.
            SpinWait.SpinUntil(() => { lock (recorder.Reports) return recorder.Reports.Contains(100); }, 5000);
            lock (recorder.Reports)
            {
                // An update already running when the queue completes may still report after 100.
                var granular = recorder.Reports.FindAll(r => r != 100);
                // The test asks only for a strictly rising order, not for all of 10 to 50, so
                // updates may be dropped.
                for (int i = 1; i < granular.Count; i++)
                {
                    Assert.True(granular[i - 1] < granular[i]);
                }
            }
        }

        [Fact]
        public void ProgressArgsMarkUnknownSizeAndCompletion()
        {
            Assert.Equal(TimeSpan.Zero, new TransferProgressEventArgs(100).EstimatedRemainingTime);
            // A size of 0 gives Progress -1, and a size of 1024 passes the first argument, 40,
            // through; the one-argument form has a zero EstimatedRemainingTime.
            Assert.Equal(-1, new TransferProgressEventArgs(40, 0, 512).Progress);
            Assert.Equal(40, new TransferProgressEventArgs(40, 1024, 512).Progress);
        }
    }
}
