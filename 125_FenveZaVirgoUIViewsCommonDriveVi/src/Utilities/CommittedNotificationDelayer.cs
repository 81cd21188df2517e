/*
 * Holds back a commit-finished notification until at least 1000 ms after the object was created.
 * Create it when the commit starts and call StartDelay when it ends. If time remains, a task
 * sleeps for the rest, and a continuation raises MinimumDurationElapsed on the captured
 * synchronization context. Otherwise the event fires at once on the calling thread.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using NLog;

namespace FenveZa.Virgo.UI.Views.Common.DriveViewHost.Utilities
{
    internal class CommittedNotificationDelayer
    {
        /// <summary>
        /// The creation time is the commit start that GetDelayMilliseconds measures from.
        /// </summary>
        internal CommittedNotificationDelayer()
        {
            _commitStarted = DateTime.Now;
        }

        internal void StartDelay()
        {
            int? delayMilliseconds = GetDelayMilliseconds();

            if (delayMilliseconds != null)
            {
                // When a context such as the WPF dispatcher is present, handlers run on its
                // thread; without one, the continuation uses the current scheduler.
                TaskScheduler uiScheduler = SynchronizationContext.Current != null
                    ? TaskScheduler.FromCurrentSynchronizationContext()
                    : TaskScheduler.Current;

                var delayTask = new Task(() => DoDelay(delayMilliseconds.Value));

                delayTask.ContinueWith(t => FinishDelay(), uiScheduler);

                delayTask.Start();
            }
            else
            {
                // If we're not delaying, fire the "done" event right away

                RaiseEvent(MinimumDurationElapsed);
            }
        }

        internal event EventHandler MinimumDurationElapsed;

        /// <summary>
        /// Returns the time left up to the minimum, or null when none remains. For example, 300 ms
        /// elapsed gives 1000 - 300 = 700 ms, while 1200 ms elapsed gives -200 and so null.
        /// </summary>
        private int? GetDelayMilliseconds()
        {
            TimeSpan commitDuration = DateTime.Now - _commitStarted;

            if (commitDuration.TotalMilliseconds < 0)
            {
                // Time has gone backwards, so something's wrong.  Don't delay.

                return null;
            }

            int delay = MinimumDurationMilliseconds - (int)commitDuration.TotalMilliseconds;

            if (delay > 0)
            {
                Logger.Debug("Actual duration of commit operation was {0}ms", commitDuration.TotalMilliseconds);

                return delay;
            }

            return null;
        }

        private void DoDelay(int delayMilliseconds)
        {
            Logger.Debug("Delaying commit notification by {0}ms", delayMilliseconds);

            // This blocks the task's thread, not the caller's, because StartDelay returns right
            // after starting the task.
            Thread.Sleep(delayMilliseconds);
        }

        private void FinishDelay()
        {
            Logger.Debug("Finished commit delay");

            RaiseEvent(MinimumDurationElapsed);
        }

        /// <summary>
        /// The handler list is passed in as a parameter, so the null check and the call use the
        /// same delegate.
        /// </summary>
        private void RaiseEvent(EventHandler ev)
        {
            if (ev != null)
            {
                ev(this, EventArgs.Empty);
            }
        }

        private const int MinimumDurationMilliseconds = 1000;

        private readonly DateTime _commitStarted;

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    }
}
