using System;
using System.Threading;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Wraps a Semaphore with maximum count 1. Release sets Count to 1 and Wait decrements it. The
    /// semaphore is released only when Count was zero or below.
    /// </summary>
    internal class SimpleSemaphore
    {
        private System.Threading.Semaphore mSemaphore = new System.Threading.Semaphore(0, 1);

        private readonly Object _syncObject = new Object();
        private int Count;

        public bool Wait(int TimeoutMs)
        {
            bool requireWait = true;
            lock (_syncObject)
            {
                Count--;
                requireWait = (Count <= 0);
            }

            if (requireWait == true)
            {
                // A timeout of zero or less waits without limit and then returns true.
                if (TimeoutMs <= 0)
                {
                    mSemaphore.WaitOne();
                }
                else
                {
                    return mSemaphore.WaitOne(TimeoutMs);
                }
            }
            return true;
        }


        public void Release()
        {
            bool releaseRequired = true;
            lock (_syncObject)
            {
                releaseRequired = (Count <= 0);
                Count = 1;
            }

            if (releaseRequired)
            {
                // Releasing past the maximum count throws SemaphoreFullException, which is
                // discarded here.
                try
                {
                    mSemaphore.Release();
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
