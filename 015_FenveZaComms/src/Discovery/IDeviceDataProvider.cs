using FenveZa.Connection;
using System;

namespace FenveZa.Comms.Discovery
{
    /// <summary>
    /// Implemented by a host to supply additional device the network scanner might need
    /// </summary>
    public interface IDeviceDataProvider
    {
        /// <summary>
        /// Return the device type name (not index), e.g. "SP", "MP", etc.
        /// </summary>
        string GetDriveTypeName(int productId, int derivativeId);

        /// <summary>
        /// Returns the option type name, e.g. "anybus CC (Fipio)"
        /// </summary>
        string GetOptionTypeName(int slotid, int optionId);

        /// <summary>
        /// Return the # of option module slots, not including internal slots (which are not
        /// discoverable)
        /// </summary>
        int? GetDriveSlotCount(int productId, int derivativeId);

        /// <summary>
        /// Return the drive's internal slot ID this (added since SV7), or null if it doesn't have one.
        /// </summary>
        int? GetInternalSlotId(int productId, int derivativeId);
    }

    /// <summary>
    /// This is the host-facing discovery service. It holds the last results in observable
    /// collections and reports progress through events.
    /// </summary>
    public interface IDiscoveryService
    {
        /// <summary>
        /// All the devices discovered on the network.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<Discovery.INetworkScanDevice> NetworkDevices { get; }

        /// <summary>
        /// Devices that were found but could not be reached are kept in their own list, separate
        /// from NetworkDevices.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<Discovery.INetworkScanDevice> UnreachableDevices { get; }

        /// <summary>
        /// The settings lastly used to start the discovery (null if never started).
        /// </summary>
        DiscoverySettings Settings { get; }

        /// <summary>
        /// The default settings
        /// </summary>
        DiscoverySettings DefaultSettings { get; }

        /// <summary>
        /// The name of the file to use to filter devices in an XML format (see FilterData.cs)
        /// </summary>
        string DiscoveryFilterFile { get; set; }

        /// <summary>
        /// Set this to a sorting order to use when new devices are added to the device list (default is by device name)
        /// </summary>
        Discovery.NetworkScanDeviceSort Sort { get; set; }

        /// <summary>
        /// True if the discovery has been started and has not completed yet.
        /// </summary>
        bool IsRunning { get; }

        /// <summary>
        /// This differs from WasCancelled: stopping can take a few seconds because the scan only
        /// checks for cancellation at checkpoints.
        /// </summary>
        bool IsStopping { get; }

        /// <summary>
        /// True if the current discovery has been cancelled, but is taking a few seconds to stop
        /// (it stops at the next checkpoint). If there is no discovery running, this is normally
        /// False.
        /// </summary>
        bool WasCancelled { get; }

        /// <summary>
        /// Notification that the current discovery has completed.
        /// </summary>
        event EventHandler Completed;

        /// <summary>
        /// Notification that a device has been discovered on the system by some means. This may
        /// happen frequently during discovery but not at all during device monitoring. 
        /// </summary>
        event EventHandler<DeviceDiscoveredEventArgs> DeviceDiscovered;

        /// <summary>
        /// Notification that a discovery has started.
        /// </summary>
        event EventHandler Started;

        /// <summary>
        /// These events report which node and which network are being searched, and when the
        /// discovery protocol changes, so a UI can show progress.
        /// </summary>
        event CommsServer.NetworkExplorer.LookingForNodeHandler LookingForNode;
        event EventHandler<CommsServer.LookingOnNetworkEventArgs> LookingOnNetwork;
        event EventHandler<CommsServer.EventArguments.DiscoveryProtocolChangedEventArgs> DiscoveryProtocolChanged;

        /// <summary>
        /// Called once by the host to specify the provider of drive data.
        /// </summary>
        void SetDeviceDataProvider(IDeviceDataProvider provider);

        /// <summary>
        /// Start a discovery of the network.
        /// </summary>
        /// <param name="options">What options to use.</param>
        /// <returns>True if discovery started.</returns>
        bool Start(DiscoverySettings settings, DiscoveryOptions options, Discovery.DeviceMonitoringOptions monitorOptions = DeviceMonitoringOptions.NoMonitor);

        /// <summary>
        /// Cancel any discovery or monitoring currently running.
        /// </summary>
        void Cancel();

        /// <summary>
        /// Clear any cached device information, e.g. after changing network interfaces
        /// </summary>
        void Clear();

        /// <summary>
        /// Request that a device blinks it's front panel LED.
        /// </summary>
        /// <param name="device">The device to blink.</param>
        void DeviceIdentify(Discovery.INetworkScanDevice device);

        /// <summary>
        /// Request that a device starts flashing an 'identify' strint.
        /// </summary>
        /// <param name="address">The device to identify.</param>
        void DeviceIdentify(string address, CommsServer.Utils.NetworkInterfaceData networkInterface);

        /// <summary>
        /// Request that a device add 'my address' text in 7-segment alpha display.
        /// </summary>
        /// <param name="address">The device to identify.</param>
        void DeviceIdentify(CommsAddress address, CommsServer.Utils.NetworkInterfaceData networkInterface, int baudrate = 0);

        /// <summary>
        /// Discovers the specific device, and updates the  nearest host cache info
        /// </summary>
        Discovery.INetworkScanDevice DiscoverDevice(CommsAddress address, bool updateDiscoveryResults = false);
    }
}
