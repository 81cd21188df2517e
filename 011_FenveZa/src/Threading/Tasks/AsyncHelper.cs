using System;
using System.Threading;
using System.Threading.Tasks;

namespace FenveZa.Threading.Tasks {
    public static class AsyncHelper {
        /// <summary>
        /// new TaskFactory for async task running
        /// </summary>
        private static readonly TaskFactory s_myTaskFactory = new TaskFactory(CancellationToken.None,
            TaskCreationOptions.None, TaskContinuationOptions.None, TaskScheduler.Default);

        /// <summary>
        /// run an async function synchronously, blocking the calling thread
        /// </summary>
        public static TResult RunSync<TResult>(Func<Task<TResult>> func) =>
            RunSync(func, false);

        /// <summary>
        /// run an async function synchronously, blocking the calling thread
        /// </summary>
        public static TResult RunSync<TResult>(Func<Task<TResult>> func, bool configureAwait) =>
            RunSync(func, configureAwait, CancellationToken.None);

        /// <summary>
        /// run an async function synchronously, blocking the calling thread
        /// </summary>
        public static TResult RunSync<TResult>(Func<Task<TResult>> func, CancellationToken cancellationToken) =>
            RunSync(func, false, cancellationToken);

        /// <summary>
        /// run an async function synchronously, blocking the calling thread
        /// </summary>
        public static TResult RunSync<TResult>(Func<Task<TResult>> func, bool configureAwait,
            CancellationToken cancellationToken) {
            // func starts on the thread pool, so its awaits do not capture the caller's
            // synchronization context. This keeps the blocking GetResult from deadlocking on a UI
            // thread. Unwrap waits for the inner task. GetResult rethrows the original exception
            // rather than an AggregateException. The token only stops func from starting; func is
            // not given the token, so running work continues.
            return s_myTaskFactory.StartNew(func, cancellationToken)
                .Unwrap()
                .ConfigureAwait(configureAwait)
                .GetAwaiter()
                .GetResult();
        }

        /// <summary>
        /// run an async function synchronously, blocking the calling thread
        /// </summary>
        public static void RunSync(Func<Task> func) =>
            RunSync(func, false);

        /// <summary>
        /// run an async function synchronously, blocking the calling thread
        /// </summary>
        public static void RunSync(Func<Task> func, bool configureAwait) =>
            RunSync(func, configureAwait, CancellationToken.None);

        /// <summary>
        /// run an async function synchronously, blocking the calling thread
        /// </summary>
        public static void RunSync(Func<Task> func, CancellationToken cancellationToken) =>
            RunSync(func, false, cancellationToken);

        /// <summary>
        /// run an async function synchronously, blocking the calling thread
        /// </summary>
        public static void RunSync(Func<Task> func, bool configureAwait, CancellationToken cancellationToken) {
            // Same scheme as the generic overload: func runs on the pool, the caller blocks until
            // the inner task ends, and its exception is rethrown as is.
            s_myTaskFactory.StartNew(func, cancellationToken)
                .Unwrap()
                .ConfigureAwait(configureAwait)
                .GetAwaiter()
                .GetResult();
        }
    }
}
