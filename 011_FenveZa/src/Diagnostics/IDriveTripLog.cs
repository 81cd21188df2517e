using FenveZa.Diagnostics.Trips;

namespace FenveZa.Diagnostics
{
    /// <summary>
    /// The trip log of a drive, newest first.
    /// </summary>
    public interface IDriveTripLog
    {
        ITripEvent[] TripLog { get; }

        void Refresh();

        void SetMonitoring(bool on);
    }
}
