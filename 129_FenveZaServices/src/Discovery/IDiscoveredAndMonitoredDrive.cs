using System;
using FenveZa.CommsServer;
using FenveZa.CommsServer.Utils;
using FenveZa.Connection;

namespace FenveZa.Services.Discovery
{
    /// <summary>
    /// Interface for a discovered and monitored device type.
    /// </summary>
    public interface IDiscoveredAndMonitoredDrive : IDisposable
    {
        /// <summary>
        /// The comms-level record behind this entry. UpdateDiscoveredDrive replaces it.
        /// </summary>
        DiscoveredDrive CommsDiscoveredDrive { get; }

        FenveZa.Connection.CommsAddress Address { get; }

        int BaudRate { get; }

        DeviceStatus DeviceStatus { get; set; }

        DriveType DriveType { get; }

        string DriveTypeName { get; }

        string DriveName { get; }

        bool InBootloader { get; }

        /// <summary>
        /// When true, UnreachableReason and UnreachableReasonDetail say why.
        /// </summary>
        bool IsUnreachable { get; }

        string UnreachableReason { get; }

        string UnreachableReasonDetail { get; }

        DriveDiscoveryWarning Warning { get; }

        DeviceMonitoringOptions MonitoringOptions { get; }

        /// <summary>
        /// Sets whether monitoring is enabled on the drive
        /// </summary>
        /// <param name="monitor"><c>true</c> to enable monitoring, 
        /// <c>false</c> to disable monitoring</param>
        void SetMonitoring(bool monitor);

        event EventHandler NotifyUpdateDrive;

        DriveDiscoveryStatus DriveDiscoveredStatus { get; set; }

        /// <summary>
        /// Compares the discovered drive with the connected devices and see if it is a match.
        /// </summary>
        bool DiscoveredDriveMatch(DiscoveredDrive discoveredDrive);

        void UpdateDiscoveredDrive(DiscoveredDrive commsDiscoveredDrive);

        void Refresh();

        /// <summary>
        /// Returns the string representation of the <see cref="DeviceStatus"/>
        /// </summary>
        string DeviceStatusAsString { get; }

        /// <summary>
        /// The PC interface used to reach the drive.
        /// </summary>
        NetworkInterfaceData PcNetworkInterface { get; }

    }
}
