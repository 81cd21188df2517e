/*
 * Clears the database cache after 30 seconds without calls to Visit, using a one-shot timer that
 * Visit starts or restarts while caching is enabled.
 */
using System.Timers;

namespace FenveZa.DeviceSupport.Devices.Internal.Database
{
    internal class DatabaseCacheMonitor
    {
        private static readonly int CacheClearInactivityTimeSeconds = 30; // arbitrary

        private static readonly Timer _timer = new Timer()
        {
            AutoReset = false,
            Enabled = false,
            Interval = System.TimeSpan.FromSeconds(CacheClearInactivityTimeSeconds).TotalMilliseconds
        };

        static DatabaseCacheMonitor() => _timer.Elapsed += new ElapsedEventHandler(OnTimerExpired);

        private static void OnTimerExpired(object sender, ElapsedEventArgs e)
        {
            Database.ClearCache();
        }

        internal static void Visit()
        {
            if (DeviceSupportProvider.CachingEnabled)
            {
                // Below 6 cached entries, turning the timer off and on restarts the countdown; at
                // 6 or more a running timer keeps counting, so clearing is not put off.
                if (_timer.Enabled && Database.FileCache.Count < 6) // if cache has opportunity to grow, stop the clock
                {
                    _timer.Enabled = false;
                }
                _timer.Enabled = true;
            }
        }
    }
}
