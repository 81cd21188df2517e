using System;
using System.Threading;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Wraps a Semaphore with maximum count 1. Count is 1 while a release waits for its Wait and
    /// below zero while a Wait is blocked; the semaphore is released only for a blocked Wait, so a
    /// Release that comes before its Wait is not lost.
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
                requireWait = (Count < 0);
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
                releaseRequired = (Count < 0);
                Count = releaseRequired ? Count + 1 : 1;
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
