/*
 * Blocks the calling thread for the given milliseconds behind an injectable service.
 */
using System.Threading;

namespace FenveZa.GuidedSetup.Shared.Services.SleepService
{
    public class SleepService : ISleepService
    {
        public void Sleep(int millisecondsTimeout) => Thread.Sleep(millisecondsTimeout);
    }
}
