using System.Collections.Generic;
using System.ComponentModel;
using FenveZa.Diagnostics.Alarms;
using FenveZa.Diagnostics.DriveStatus;
using FenveZa.Diagnostics.Trips;

namespace FenveZa.Diagnostics
{
    /// <summary>
    /// The health of a drive and the devices in its slots: active trip, alarms and status.
    /// </summary>
    public interface IDriveHealth : INotifyPropertyChanged
    {
        IReadOnlyList<IAlarm> ActiveAlarms { get; }

        IStatus ActiveStatus { get; }

        ITripEvent ActiveTrip { get; }

        bool CanClearActiveTrip { get; }

        bool IsActive { get; }

        bool IsAlarmActive { get; }

        bool IsHealthy { get; }

        bool IsTripped { get; }

        OverallStatus OverallStatus { get; }

        IReadOnlyList<ISlotDeviceHealth> SlotHealth { get; }

        bool ClearActiveTrip();

        void ClearMonitoring();

        void Refresh();

        void SetMonitoring(bool monitoringOn);
    }
}
