/*
 * Puts pausing for a given number of milliseconds behind an interface.
 */
namespace FenveZa.GuidedSetup.Shared.Services.SleepService
{
    public interface ISleepService
    {
        void Sleep(int millisecondsTimeout);
    }
}
