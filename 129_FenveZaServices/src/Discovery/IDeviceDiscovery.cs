using System;
using System.Collections.ObjectModel;
using FenveZa.Connection;
using System.Net;
using System.Net.NetworkInformation;
using FenveZa.CommsServer;
using FenveZa.Comms.Discovery;

namespace FenveZa.Services.Discovery
{

    /// <summary>
    /// Interface providing Device Discovery capability.
    /// </summary>
    public interface IDeviceDiscovery
    {
        /// <summary>
        /// Gets/Sets the Discovered RTU/Serial Drives
        /// </summary>
        ObservableCollection<IDiscoveredAndMonitoredDrive> DiscoveredDrives { get; set; }

        /// <summary>
        /// Gets/Sets the Discovered unconfigured, network drives
        /// </summary>
        ObservableCollection<IDiscoveredAndMonitoredDrive> DiscoveredUnconfiguredNodes { get; set; }

        /// <summary>
        /// Read only. Indicates whether Discovery is running
        /// </summary>
        bool IsDiscoveryRunning { get; }

        /// <summary>
        /// Read only. Indicates whether Discovery is stopping.
        /// </summary>
        bool IsDiscoveryStopping { get; }

        /// <summary>
        /// Read only. Whether discovery was cancelled.
        /// </summary>
        bool WasDiscoveryCancelled { get; }

        /// <summary>
        /// The settings used by the current or last discovery. DefaultSettings are the stored
        /// defaults.
        /// </summary>
        DiscoverySettings Settings { get; }

        DiscoverySettings DefaultSettings { get; }

        /// <summary>
        /// Notification of Discovery completing.
        /// </summary>
        event EventHandler DiscoveryCompleted;

        /// <summary>
        /// Notification of Discovery starting.
        /// </summary>
        event EventHandler DiscoveryStarted;

        /// <summary>
        /// Raised for each node found, with NewlyDiscovered telling new nodes from known ones.
        /// </summary>
        event EventHandler<DiscoveredNodeEventArgs> NodeDiscovered;

        /// <summary>
        /// Notification of the connection of a drive.
        /// </summary>
        event UpdatedDriveEventHandler UpdatedDriveEvent;

        /// <summary>
        /// Notification of checking for a node.
        /// </summary>
        event LookingForNodeHandler LookingForNode;

        /// <summary>
        /// Notification of currently discovering devices on network interface
        /// </summary>
        event LookingOnNetworkEventHandler LookingOnNetwork;

        /// <summary>
        /// Starts an asynchronous discovery process.
        /// </summary>
        /// <param name="settings">The scope of the discovery service task</param>
        /// <param name="options">The service task options</param>
        /// <returns>True if completely started.</returns>
        bool StartDiscovery(DiscoverySettings settings, DiscoveryOptions options, DeviceMonitoringOptions monitoring);

        /// <summary>
        /// Cancels the discovery process.
        /// </summary>
        void CancelDiscovery();

        /// <summary>
        /// Sets monitoring on discovered drives
        /// </summary>
        /// <param name="monitor"><c>true</c> to start drive monitoring, 
        /// <c>false</c> to stop drive monitoring.</param>
        void SetMonitoring(bool monitor);

        /// <summary>
        /// Clears the Service's discovered node collection.
        /// </summary>
        void Clear();

        /// <summary>
        /// Moves a connected drive's entry from its old comms address to its new one.
        /// </summary>
        void UpdateConnectedDriveSettings(FenveZa.Connection.CommsAddress oldConnectionSettings, FenveZa.Connection.CommsAddress newConnectionSettings);

        /// <summary>
        /// Replaces the discovery settings used for later scans.
        /// </summary>
        void UpdateConnectionSettings(DiscoverySettings newConnectionSettings);

        /// <summary>
        /// Request a new IP, Mac address etc for the drive
        /// </summary>
        bool ConfigureDriveSettings(DiscoveredDrive driveChanging, IPAddress ipAddress, string macAddress, bool dhcpEnabled, IPAddress netmask, IPAddress gateway);

        /// <summary>
        /// Makes the drive signal itself physically so it can be identified.
        /// </summary>
        void FlashDevice(DiscoveredDrive drive);

        void FlashDevice(FenveZa.Devices.IDevice device);

        void AddDiscoveredDrive(DiscoveredDrive discoveredDrive, DriveDiscoveryStatus discoveryStatus);

        void RemoveDiscoveredDrive(DiscoveredDrive discoveredDrive);

        /// <summary>
        /// The PC interface through which the given drive is reached.
        /// </summary>
        NetworkInterface NetworkInterface(DiscoveredDrive discoveredDrive);

        /// <summary>
        /// Returns the <see cref="T:DiscoveredDevice"/> or null if not found for 
        /// the comms <see cref="T:DiscoveredDrive"/> in the list of <see cref="T:DiscoveredDevice"/>s
        /// </summary>
        /// <param name="discoveredDrive">The drive to search for</param>
        /// <returns>The <see cref="T:DiscoveredDevice"/> or <c>null</c> if not found</returns>
        IDiscoveredAndMonitoredDrive GetDiscoveredAndMonitoredDrive(DiscoveredDrive discoveredDrive);

        /// <summary>
        /// Adds the saved favourite drives and monitors them with the given options.
        /// </summary>
        void LoadFavourites(DeviceMonitoringOptions monitoring);

    }

    /// <summary>
    /// Event handler for a discovery updated event.
    /// </summary>
    public delegate void UpdatedDriveEventHandler(DiscoveredDrive drive);

    /// <summary>
    /// Event handler for a discovery looking for node event
    /// </summary>
    public delegate void LookingForNodeHandler(FenveZa.Connection.CommsAddress nodeAddress, FenveZa.CommsServer.Protocol protocol);

    /// <summary>
    /// Event handler for a discovery looking on network event
    /// </summary>
    public delegate void LookingOnNetworkEventHandler(NetworkInterface networkInterface);
}
