using System;
using System.Windows.Threading;
using System.Threading.Tasks;
using System.Threading;

namespace FenveZa.Comms.Helpers
{
    static class AsyncUtils
    {
        /// <summary>
        /// Call the designated function after a specified number of milliseconds have
        /// passed. This call will return as soon as the async call fires off.
        /// The actual call will happen on another thread (dispatched to UI)
        /// </summary>
        /// <param name="msec">Timeout</param>
        /// <param name="fn">Function called after time expires</param>
        public static void DelayCall(int msec, Action fn)
        {
            // The dispatcher is captured on the calling thread so fn later runs there; a thread
            // without one gets a new dispatcher that may never pump.
            Dispatcher disp = Dispatcher.CurrentDispatcher;
            var t = new Task(() =>
            {
                // Sleep blocks a pool thread for the whole delay; negative values other than -1
                // throw inside the task and fn never runs.
                Thread.Sleep(msec);
                disp.BeginInvoke(fn);
            });
            t.Start();
        }
    }
}
