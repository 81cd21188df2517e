using System;
using System.Threading;
using System.Threading.Tasks;

namespace FenveZa.Threading.Tasks {
    /// <summary>
    /// A queue that represents a sequence of operations to be performed in a specific order, 
    /// and provides the ability to query the state of the sequence.
    /// </summary>
    public class TaskQueue {
        /// <summary>
        /// The root ancestor task to be continued by the subsequent block scripts in the
        /// continuation tree.
        /// </summary>
        /// <remarks>
        /// This is the most consistent way to get a well-timed start on all queue operations.
        /// </remarks>
        private static Task InitialTaskGenerator => Task.FromResult(false);

        /// <summary>
        /// Semaphore indicator to prevent any and all multithreaded access to the inner <see cref="_queueEnd"/> task stack operations.
        /// </summary>
        private readonly SemaphoreSlim _queueSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Cancellation source allowing pending tasks and enqueues to be aborted.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// The last task in the queue, beginning with a completed no-op Task
        /// which is the default task result for the queue.
        /// </summary>
        private Task _queueEnd = InitialTaskGenerator;

        /// <summary>
        /// Cancels all un-executed tasks in the queue, and resets the queue to an 
        /// instantaneous complete state.
        /// </summary>
        public void Clear() {
            try {
                // The token is read before waiting. If another Clear cancels it meanwhile, this
                // call returns because the queue is already being reset.
                _queueSemaphore.Wait(_cancellationTokenSource.Token);
            } catch (OperationCanceledException) {
                return;
            }

            try {
                // Cancelling the old source stops queued continuations that have not started, so
                // their generators never run. Work already running is not stopped.
                _cancellationTokenSource.Cancel();
                // A fresh source is needed, otherwise every later Enqueue would be created already
                // cancelled.
                _cancellationTokenSource = new CancellationTokenSource();
                // Restarting from a completed task lets the next item run at once instead of
                // waiting for the cancelled chain.
                _queueEnd = InitialTaskGenerator;
            } finally {
                _queueSemaphore.Release();
            }
        }

        /// <summary>
        /// Adds a Task to the queue. The task is created by <paramref name="taskGenerator"/>
        /// only once all previously queued tasks have completed.
        /// </summary>
        /// <param name="taskGenerator"></param>
        /// <returns>The task that will conclude execution of the input task in the queue, or the a cancelled task if the queue as cancelled.</returns>
        public Task Enqueue(Func<Task> taskGenerator) {
            // Captured before waiting: if a Clear cancels this token while the semaphore is held,
            // the item is dropped and a cancelled task is returned.
            CancellationToken aCancellationToken = _cancellationTokenSource.Token;

            try {
                _queueSemaphore.Wait(aCancellationToken);
            } catch (OperationCanceledException) {
                // If the operation is cancelled before we can enqueue it, we just return the cancelled task.
                // This makes it possible to evaluate queue states externally better than returning null.
                return Task.FromCanceled(aCancellationToken);
            }

            try {
                // ContinueWith runs whether the previous item succeeded, faulted or was cancelled,
                // so one failure does not stall later items. No scheduler is given, so the
                // generator runs on TaskScheduler.Current of the enqueuing thread. If the
                // generator returns null, Unwrap yields a cancelled task.
                Task newTask = _queueEnd
                    .ContinueWith(_ => taskGenerator(), _cancellationTokenSource.Token)
                    .Unwrap();
                // The chain advances to the unwrapped task, so the next item waits until this
                // item's asynchronous work finishes, not just until the generator returns.
                _queueEnd = newTask;

                // The returned task is the conclusion of this task execution,
                // and allows dependencies to be defined externally.
                return newTask;
            } finally {
                // The semaphore is held only while linking. This stops two concurrent calls from
                // continuing the same _queueEnd, which would let their items run together.
                _queueSemaphore.Release();
            }
        }

        /// <summary>
        /// Enqueues an action to be run on the thread pool once all previously queued tasks have completed.
        /// </summary>
        public Task Enqueue(Action action) {
            // Task.Run moves the action to the thread pool, so a slow action does not block the
            // thread that completed the previous item.
            return Enqueue(() => Task.Run(action));
        }

        /// <summary>
        /// Adds a Task to the queue. Unlike <see cref="Enqueue(Func{Task})"/>, 
        /// the task is created when this method is called and is not lazy.
        /// </summary>
        /// <param name="task"></param>
        /// <returns>The task that will conclude execution of the input task in the queue, or the a cancelled task if the queue as cancelled.</returns>
        public Task Enqueue(Task task) {
            // The task is already created and may be running, so it is not delayed. The queue only
            // orders when its completion is observed.
            return Enqueue(() => task);
        }

        /// <summary>
        /// Adds a Task to the queue. Unlike <see cref="Enqueue{TResult}(Func{Task{TResult}})"/>, 
        /// the task is created when this method is called and is not lazy.
        /// </summary>
        /// <param name="task"></param>
        /// <returns>The task that will conclude execution of the input task in the queue, or the a cancelled task if the queue as cancelled.</returns>
        public Task<TResult> Enqueue<TResult>(Task<TResult> task) {
            // The task is already created and may be running. The returned task completes after
            // earlier items and this task have both finished.
            return this.Enqueue(() => task);
        }

        /// <summary>
        /// Adds a function to the queue, to be run on the thread pool once all previously
        /// queued tasks have completed; its return value is passed to the return task.
        /// </summary>
        /// <param name="function"></param>
        /// <returns>The task that will conclude execution of the input task in the queue, or the a cancelled task if the queue as cancelled.</returns>
        public Task<TResult> Enqueue<TResult>(Func<TResult> function) {
            // The function runs on the thread pool once earlier items finish, and its return value
            // becomes the result of the returned task.
            return this.Enqueue(() => Task.Run(function));
        }

        /// <summary>
        /// Adds a Task to the queue. This override enables passing of result values to the return task.
        /// The task is created by <paramref name="taskGenerator"/> only once all previously queued tasks have completed.
        /// </summary>
        /// <param name="taskGenerator"></param>
        /// <returns>The task that will conclude execution of the input task in the queue, or the a cancelled task if the queue as cancelled.</returns>
        public Task<TResult> Enqueue<TResult>(Func<Task<TResult>> taskGenerator) {
            // Captured before waiting: if a Clear cancels this token while the semaphore is held,
            // a cancelled Task<TResult> is returned instead of enqueueing.
            CancellationToken aCancellationToken = _cancellationTokenSource.Token;

            try {
                _queueSemaphore.Wait(aCancellationToken);
            } catch (OperationCanceledException) {
                // If the operation is cancelled before we can enqueue it, we just return the cancelled task.
                // This makes it possible to evaluate queue states externally better than returning null.
                return Task.FromCanceled<TResult>(aCancellationToken);
            }

            try {
                // This is a proxy task that understands the nature of the synchronous return 
                // Let's call it the "transition" task
                Task<Task<TResult>> chainedTaskCompletionSource = _queueEnd.ContinueWith(_ => taskGenerator(), _cancellationTokenSource.Token);

                // Bypassing any synchronization output from the actual task execution in favour
                // of preferring a handle to its proper asynchronous output
                Task<TResult> chainedTaskResult = chainedTaskCompletionSource.Unwrap();

                // Since we are preferring the asynchronous handle output, we still 
                // need to attach data to our control operations
                _queueEnd = chainedTaskResult;

                // The caller gets the unwrapped task, so awaiting it yields TResult and the inner
                // exception rather than a nested task.
                return chainedTaskResult;
            } finally {
                _queueSemaphore.Release();
            }
        }
    }
}
