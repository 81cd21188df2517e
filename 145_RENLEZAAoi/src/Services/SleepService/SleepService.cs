using System.Threading;

namespace RENLEZA.Aoi.Services.SleepService;

/// <summary>
/// This class can be used to inject the Thread.Sleep functionality of the .Net framework.
/// This is useful to be able to mock during unit testing.
/// </summary>
public class SleepService : ISleepService
{
    public void Sleep(int millisecondsTimeout)
    {
        Thread.Sleep(millisecondsTimeout);
    }
}
