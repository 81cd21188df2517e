using System;
using System.Threading.Tasks;

namespace FenveZa.Threading.Tasks {
    /// <summary>
    /// Allows thread-safe enqueueing of progress updates, which are reported
    /// one at a time and in order through a <see cref="TaskQueue"/>.
    /// </summary>
    public class ProgressQueue<TProgressType> {
        private readonly IProgress<TProgressType> _progress;
        private readonly TaskQueue _updateQueue = new TaskQueue();

        /// <summary>
        /// Created through ProgressQueue.Create so the type argument can be inferred.
        /// </summary>
        internal ProgressQueue(IProgress<TProgressType> progress) {
            _progress = progress;
        }

        /// <summary>
        /// Clears pending progress updates and enqueues the final progress execution.
        /// Acts like the last granular progress update if it is not guaranteed to be 
        /// the completion value.
        /// </summary>
        public void CompleteProgress(TProgressType finalProgress) {
            // Clearing first drops queued updates that have not started, so none of them can
            // report after the final value.
            _updateQueue.Clear();
            EnqueueProgressUpdate(finalProgress);
        }

        public void EnqueueProgressUpdate(TProgressType progress) {
            // Each Report runs on the thread pool and waits for the previous one to finish, so
            // updates arrive in the order they were enqueued.
            _updateQueue.Enqueue(() => Task.Run(() => { _progress.Report(progress); }));
        }
    }

    public static class ProgressQueue {
        public static ProgressQueue<TProgressType> Create<TProgressType>(IProgress<TProgressType> progress) =>
            new ProgressQueue<TProgressType>(progress);
    }
}
