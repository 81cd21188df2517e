/*
 * Declares a flag set choosing which drive health data to refresh, and a loader interface
 * reporting completion.
 */
using FenveZa.DeviceSupport.Diagnostics.Troubleshooter;
using FenveZa.Devices;
using System;

namespace FenveZa.DeviceSupport.Diagnostics
{
    /// <summary>
    /// Represents which DriveHealth data should be refreshed
    /// </summary>
    [Flags]
    internal enum DriveHealthRefreshFlags
    {
        None = 0,
        ActiveAlarms= 1 << 0,
        ActiveTrip= 1 << 1,
        DriveStatus = 1 << 2,
        Slot1 = 1 << 3,
        Slot2 = 1 << 4,
        Slot3 = 1 << 5,
        Slot4 = 1 << 6,
        AllSlots = Slot1 | Slot2 | Slot3 | Slot4,
        /// <summary>
        /// All sets every bit except the sign bit, so it also covers bits above Slot4.
        /// </summary>
        All = 0x7FFFFFFF,
    }

    internal interface IDataLoader
    {
        bool IsComplete { get; }
    }
}
