using System.ComponentModel;
using FenveZa.Diagnostics.Alarms;
using FenveZa.Diagnostics.DriveStatus;
using FenveZa.Diagnostics.Trips;

namespace FenveZa.Diagnostics
{
    /// <summary>
    /// The health of the device in one slot of a drive.
    /// </summary>
    public interface ISlotDeviceHealth : INotifyPropertyChanged
    {
        int SlotNumber { get; }

        IAlarm ActiveAlarm { get; }

        IStatus ActiveStatus { get; }

        ITripEvent ActiveTrip { get; }

        bool IsAlarmActive { get; }

        bool IsEmpty { get; }

        bool IsHealthy { get; }

        bool IsTripped { get; }

        OverallStatus OverallStatus { get; }
    }
}
