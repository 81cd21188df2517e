/*
 * Counts the run's elapsed time on a System.Threading.Timer whose callback fires every second on a
 * thread-pool thread. Each tick recomputes whole seconds from a start time instead of adding one
 * per tick, so late ticks do not drift. StartTimer and StopTimer pause and resume without losing
 * time, and Reset also clears it. A lock guards the timer and the start time between callers and
 * the callback.
 */
using System;
using System.Threading;
using FenveZa.Common.Utils.MVVM.ViewModels;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.ViewModels
{
    /// <summary>
    /// The time the autotune has been running, counted in whole seconds while started; Tick is raised each second.
    /// </summary>
    internal class ProgressTimerViewModel : ViewModelBase
    {
        private readonly object _lock = new object();
        private Timer _timer;
        private DateTime _startTime;
        private TimeSpan _elapsedTime;

        public event EventHandler Tick;

        public TimeSpan ElapsedTime
        {
            get { return _elapsedTime; }
            private set
            {
                _elapsedTime = value;
                RaisePropertyChanged(() => ElapsedTime);
            }
        }

        public void StartTimer()
        {
            lock (_lock)
            {
                if (_timer == null)
                {
                    // Back-dating the start keeps the time across a pause. If the timer was
                    // stopped at 12 s and is restarted, the start becomes now minus 12 s, so the
                    // next tick reads 13 s.
                    _startTime = DateTime.UtcNow - _elapsedTime;
                    _timer = new Timer(OnTimerTick, null, 1000, 1000);
                }
            }
        }

        public void StopTimer()
        {
            lock (_lock)
            {
                if (_timer != null)
                {
                    _timer.Dispose();
                    _timer = null;
                }
            }
        }

        public void Reset()
        {
            StopTimer();
            ElapsedTime = TimeSpan.Zero;
        }

        private void OnTimerTick(object state)
        {
            lock (_lock)
            {
                // A tick queued before StopTimer disposed the timer can still arrive, and this
                // check drops it.
                if (_timer == null)
                {
                    return;
                }

                // Math.Floor keeps whole seconds, so 2.97 s since the start reads as 2 s.
                _elapsedTime = TimeSpan.FromSeconds(Math.Floor((DateTime.UtcNow - _startTime).TotalSeconds));
            }

            RaisePropertyChanged(() => ElapsedTime);
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}
