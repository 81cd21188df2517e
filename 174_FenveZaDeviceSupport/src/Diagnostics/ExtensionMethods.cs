using System.Collections.Generic;
using FenveZa.Devices;
using FenveZa.Diagnostics;
using FenveZa.DeviceSupport.Diagnostics.Troubleshooter;
using FenveZa.DeviceSupport.Diagnostics.Alarms;
using FenveZa.DeviceSupport.Diagnostics.DriveStatus;
using FenveZa.DeviceSupport.Diagnostics.Trips;

namespace FenveZa.DeviceSupport.Diagnostics
{
    /// <summary>
    /// Extension shortcuts that pass each call to DeviceSupportProvider.DiagnosticsProvider.
    /// Results, nulls and exceptions come straight from that provider.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// Return a ParameterReference for the alarm parameter.
        /// </summary>
        public static ParameterReference GetAlarmParameter(this IDevice device)
        {
            // The parameter the provider designates as the device's alarm source.
            return DeviceSupportProvider.DiagnosticsProvider.GetAlarmParameter(device);
        }

        /// <summary>
        /// Return all alarms for device
        /// </summary>
        public static IReadOnlyList<Alarm> GetAllAlarms(this IDevice device)
        {
            return DeviceSupportProvider.DiagnosticsProvider.GetAllAlarms(device);
        }

        /// <summary>
        /// Return all drive statuses for device
        /// </summary>
        public static IReadOnlyList<Status> GetAllStatuses(this IDevice device)
        {
            return DeviceSupportProvider.DiagnosticsProvider.GetAllStatuses(device);
        }

        /// <summary>
        /// Return all trips for device
        /// </summary>
        public static IReadOnlyList<Trip> GetAllTrips(this IDevice device)
        {
            // DriveHealthHelper uses this to look up option-slot sub-trips, and copes with a null
            // or empty list.
            return DeviceSupportProvider.DiagnosticsProvider.GetAllTrips(device);
        }

        /// <summary>
        /// Get the drive health for this device
        /// </summary>
        public static IDriveHealth GetDriveHealth(this IDevice device)
        {
            return DeviceSupportProvider.DiagnosticsProvider.GetDriveHealth(device);
        }

        /// <summary>
        /// Return a IDriveTripLog for device
        /// </summary>
        public static IDriveTripLog GetDriveTripLog(this IDevice device)
        {
            return DeviceSupportProvider.DiagnosticsProvider.GetDriveTripLog(device);
        }

        /// <summary>
        /// Return a ParameterReference for the status parameter.
        /// </summary>
        public static ParameterReference GetStatusParameter(this IDevice device)
        {
            return DeviceSupportProvider.DiagnosticsProvider.GetStatusParameter(device);
        }

        /// <summary>
        /// Get the trip log data for this device
        /// </summary>
        public static IReadOnlyList<TripEventParameters> GetTripLogParameters(this IDevice device)
        {
            // Each entry names the trip, date, time and sub-trip parameters for one trip log slot.
            return DeviceSupportProvider.DiagnosticsProvider.GetTripLogParameters(device);
        }

        /// <summary>
        /// Run an automated troubleshooter on a device
        /// </summary>
        public static ITroubleshooterResult TroubleshootDevice(this IDevice device, string ruleId)
        {
            // ruleId selects which troubleshooter rule the provider runs.
            return DeviceSupportProvider.DiagnosticsProvider.TroubleshootDevice(device, ruleId);
        }

        /// <summary>
        /// Run an automated troubleshooter on a device
        /// </summary>
        public static ITroubleshooterResult TroubleshootDevice(this IDevice device, string ruleId, Dictionary<string, object> variables)
        {
            // variables are passed unchanged to the provider for the rule to use.
            return DeviceSupportProvider.DiagnosticsProvider.TroubleshootDevice(device, ruleId, variables);
        }
    }
}
