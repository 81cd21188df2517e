namespace FenveZa.Services.Discovery.DeviceDiscoveryService
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Reflection;

    using Common.Utils.MVVM.ViewModels;
    using FenveZa.CommsServer;
    using CommsAddress = FenveZa.Connection.CommsAddress;
    using IConnectionSettingsProvider = FenveZa.Connection.IConnectionSettingsProvider;
    using DiscoverySettings = FenveZa.Comms.Discovery.DiscoverySettings;
    using NetworkInterfaceData = FenveZa.CommsServer.Utils.NetworkInterfaceData;
    using Devices;
    using Devices.Connections;
    using NLog;

    /// <summary>
    /// Holds functionality to discover and monitor drives.
    /// </summary>
    [Export(typeof(IDeviceDiscovery))]
    public class DeviceDiscovery : ViewModelBase, IDeviceDiscovery
    {
        private const int MaxRetry = 3;

        /// <summary>
        /// The log writer.
        /// </summary>
        private static readonly Logger Log = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Device manager reference.
        /// </summary>
        [Import]
        private IDeviceManager _deviceManager;

        /// <summary>
        /// The network explorer used for the discovery.
        /// </summary>
        private readonly NetworkExplorer _explorer;

        /// <summary>
        /// The current network interface which is being used.
        /// </summary>
        private NetworkInterfaceData _currentNetworkInterface;

        /// <summary>
        /// Holds the next index of the CommsDiscovery.DiscoveredNodes collection not being processed.
        /// </summary>
        private int _nextUnconfiguredNodeIndex;

        /// <summary>
        /// Holds the MAC addresses which have been discovered and need to be processed.
        /// </summary>
        private readonly List<string> _pendingUnconfiguredNodeMacAddresses;

        /// <summary>
        /// Flag to indicate that the discovery should not continue.
        /// </summary>
        private bool _abortDiscovery;

        /// <summary>
        /// The default settings.
        /// </summary>
        private DiscoverySettings _defaultSettings;

        /// <summary>
        /// Holds the monitoring options for the next discovery request.
        /// </summary>
        private DeviceMonitoringOptions _monitoringOptions;

        /// <summary>
        /// Holds the options for the next discovery request.
        /// </summary>
        private DiscoveryOptions _options;

        /// <summary>
        /// The try counter variable.
        /// </summary>
        private int _retry = MaxRetry;

        /// <summary>
        /// Indicate whether we found a drive in bootloader mode on DSL serial port...
        /// </summary>
        private bool _gotRtuDeviceInBootLoader;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceDiscovery"/> class.
        /// </summary>
        public DeviceDiscovery()
        {
            this.DiscoveredDrives = new System.Collections.ObjectModel.ObservableCollection<IDiscoveredAndMonitoredDrive>();
            this.DiscoveredUnconfiguredNodes = new System.Collections.ObjectModel.ObservableCollection<IDiscoveredAndMonitoredDrive>();
            this.Settings = new DiscoverySettings();
            this.LoadDiscoverySettings();

            this._pendingUnconfiguredNodeMacAddresses = new List<string>();
            this._explorer = new NetworkExplorer();
            this._explorer.NodeDiscoveryComplete += OnDiscoveryComplete;
            this._explorer.NodeDiscovered += OnNodeDiscovered;
            this._explorer.LookingForNode += OnLookingForNode;
            this._explorer.LookingOnNetwork += OnLookingOnNetwork;
        }

        /// <summary>
        /// Gets a value indicating whether the discovery is stopping.
        /// </summary>
        public bool IsDiscoveryStopping { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the discovery was cancelled.
        /// </summary>
        /// <remarks>
        /// The discovery is only cancelled if a user action explicitly cancels it.
        /// </remarks>
        public bool WasDiscoveryCancelled { get; private set; }

        /// <summary>
        /// Gets or sets the drives which have been discovered and are being monitored.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<IDiscoveredAndMonitoredDrive> DiscoveredDrives { get; set; }

        /// <summary>
        /// Gets or sets the nodes which have been discovered, but are not configured properly by the user.
        /// <para />
        /// These drives are not being monitored.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<IDiscoveredAndMonitoredDrive> DiscoveredUnconfiguredNodes { get; set; }
        
        /// <summary>
        /// Gets the current discovery settings.
        /// </summary>
        public DiscoverySettings Settings { get; internal set; }

        /// <summary>
        /// Gets the default settings.
        /// </summary>
        public DiscoverySettings DefaultSettings
        {
           get { return this._defaultSettings; }
        }

        /// <summary>
        /// Gets a value indicating whether the discovery is currently running.
        /// </summary>
        public bool IsDiscoveryRunning
        {
            get { return this._explorer != null && this._explorer.Running; }
        }

        /// <summary>
        /// Called when the discovery has completed.
        /// </summary>
        public event EventHandler DiscoveryCompleted;

        /// <summary>
        /// Called when the node has been discovered.
        /// </summary>
        public event EventHandler<DiscoveredNodeEventArgs> NodeDiscovered;

        /// <summary>
        /// Called when the discovery has started.
        /// </summary>
        public event EventHandler DiscoveryStarted;

        /// <summary>
        /// Called when a connected drive has been updated with new connection settings.
        /// </summary>
        public event UpdatedDriveEventHandler UpdatedDriveEvent;

        /// <summary>
        /// This is called when the network explorer is looking for a specific node.
        /// </summary>
        public event LookingForNodeHandler LookingForNode;

        /// <summary>
        /// This is called when the network explorer has switched to a different network interface.
        /// </summary>
        public event LookingOnNetworkEventHandler LookingOnNetwork;

        /// <summary>
        /// Starts the discovery.
        /// </summary>
        /// <param name="settings">The discovery settings.</param>
        /// <param name="options">The request options.</param>
        /// <param name="monitoringOptions">The monitoring options to be set for devices found.</param>
        /// <returns>True if the discovery is started; otherwise false.</returns>
        public bool StartDiscovery(DiscoverySettings settings, DiscoveryOptions options, DeviceMonitoringOptions monitoringOptions)
        {
            // Only one discovery runs at a time; a second request while the explorer is running is
            // refused without changing any state.
            if (this._explorer.Running)
            {
                Log.Warn("Discovery cannot be started as it is already running.");
                return false;
            }

            // Settings fall back first to the loaded defaults and then to the static defaults, so
            // a null argument never leaves Settings null.
            this.Settings = settings ?? this._defaultSettings ?? DiscoverySettings.Default;

            this._options = options;
            this._monitoringOptions = monitoringOptions;
            // Cleared so that drives found before the explorer reports its first network interface
            // get no PcNetworkInterface.
            this._currentNetworkInterface = null;
            // Restarts the scan of the explorer's unconfigured node list from its first entry for
            // this run.
            this._nextUnconfiguredNodeIndex = 0;
            // Allows one bootloader RTU drive to be kept again in this run; later duplicates are
            // thrown away in AddDiscoveredDrive.
            this._gotRtuDeviceInBootLoader = false;

            this.DiscoveredUnconfiguredNodes.Clear();

            // Background reads stop for the whole run; they are started again in
            // OnDiscoveryComplete, or per drive when it is added after the explorer has stopped.
            this.StopMonitoring();

            // With Append, known drives are kept and marked AutoDiscoverResume. A drive seen again
            // during this run goes back to Discovered in AddDiscoveredDrive, and any still marked
            // AutoDiscoverResume at completion are removed unless RetainUndiscovered is set.
            if ((options & DiscoveryOptions.Append) == DiscoveryOptions.Append)
            {
                // Remove invalid (in boot-loader) & unsupported drives
                var removeList = new List<IDiscoveredAndMonitoredDrive>();
                // Drives are collected first and removed afterwards, because removing from an
                // ObservableCollection while enumerating it throws.
                foreach (var driveSlave in this.DiscoveredDrives)
                {
                    // Need to re-test the OEM supports boot-loader - COULD have an V00.02 touch label V00.01 firmware, so initial test failed. Psuedo classifier factory cannot distinguish this.
                    if (driveSlave.InBootloader)
                    {
                        removeList.Add(driveSlave);
                    }
                    else if (driveSlave.DriveDiscoveredStatus == DriveDiscoveryStatus.Discovered)
                    {
                        // Only drives that were Discovered are marked; other statuses, such as
                        // StandardDiscovery favourites, are kept through the completion pruning.
                        driveSlave.DriveDiscoveredStatus = DriveDiscoveryStatus.AutoDiscoverResume;
                    }
                }

                // Remove the drives in boot-loader mode...
                foreach (IDiscoveredAndMonitoredDrive driveSlave in removeList)
                {
                    this.DiscoveredDrives.Remove(driveSlave);
                }
            }
            else
            {
                this.DiscoveredDrives.Clear();
            }
            
            Log.Info("Starting device discovery.");
            // Explorer events are wired in the constructor before the first run, so nodes found by
            // Go are routed through OnNodeDiscovered.
            this._explorer.Go(this.Settings.CreateNetworkExplorerArguments());

            if (this.DiscoveryStarted != null)
            {
                this.DiscoveryStarted(this, EventArgs.Empty);
            }

            return true;
        }

        /// <summary>
        /// Clears the discovery.
        /// </summary>
        public void Clear()
        {
            // A clear is already pending. OnDiscoveryComplete resets the flag and calls Clear
            // again once the explorer has stopped.
            if (this._abortDiscovery)
            {
                return;
            }

            if (this.IsDiscoveryRunning)
            {
                // Set before cancelling so that OnDiscoveryComplete runs Clear again instead of
                // pruning and restarting monitoring.
                this._abortDiscovery = true;
                this.CancelDiscovery();
            }

            // Monitoring is stopped before the drives are dropped from the list, so no drive is
            // left reading in the background.
            StopMonitoring();

            this.DiscoveredUnconfiguredNodes.Clear();
            this.DiscoveredDrives.Clear();
        }

        /// <summary>
        /// Sets the monitoring on and off for the discovery.
        /// </summary>
        /// <param name="monitor">True to monitor; otherwise false.</param>
        public void SetMonitoring(bool monitor)
        {
            if (monitor)
            {
                this.StartMonitoring();
            }
            else
            {
                this.StopMonitoring();
            }
        }

        /// <summary>
        /// Starts monitoring (background reads) on the available drives.
        /// </summary>
        private void StartMonitoring()
        {
            if (this.DiscoveredDrives.Count > 0)
            {
                Log.Info("Starting monitoring on discovered drives.");
                // Works on a copy, so SetMonitoring handlers that change DiscoveredDrives do not
                // break the enumeration.
                this.DiscoveredDrives.ToList().ForEach(
                    x =>
                        {
                            x.SetMonitoring(true);
                        });
            }
        }

        /// <summary>
        /// Stops monitoring (background reads) on the available drives.
        /// </summary>
        private void StopMonitoring()
        {
            if (this.DiscoveredDrives.Count > 0)
            {
                Log.Info("Stopping monitoring on discovered drives.");
                this.DiscoveredDrives.ToList().ForEach(
                    x =>
                    {
                        x.SetMonitoring(false);
                    });
            }
        }

        /// <summary>
        /// Cancels a previous discovery needing processing again.
        /// </summary>
        public void CancelDiscovery()
        {
            // The IsDiscoveryStopping guard makes repeated cancels harmless; the flag stays set
            // until OnDiscoveryComplete clears it on the normal path.
            if (this._explorer.Running && !this.IsDiscoveryStopping)
            {
                this.IsDiscoveryStopping = true;
                Log.Info("Stopping device discovery.");
                this._explorer.Stop();
                // Cleared so that nodes reported after the stop are not tied to the interface that
                // was being scanned.
                this._currentNetworkInterface = null;
            }
        }
        
        /// <summary>
        /// Gets the network interface the drive is actually discovered (DiscoveredDrive does not expose the interface).
        /// </summary>
        /// <param name="discoveredDrive">The discovered drive.</param>
        /// <returns>The NetworkInterface; otherwise null.</returns>
        public NetworkInterface NetworkInterface(DiscoveredDrive discoveredDrive)
        {
            NetworkInterface result = null;
            IDiscoveredAndMonitoredDrive driveMonitoring = this.GetDiscoveredAndMonitoredDrive(discoveredDrive);

            if (driveMonitoring != null)
            {
                // Serial drives, and drives found before any interface switch, have no
                // PcNetworkInterface, so the result is null for them.
                result = driveMonitoring.PcNetworkInterface != null ? driveMonitoring.PcNetworkInterface.Interface : null;
            }

            return result;
        }

        /// <summary>
        /// Loads the discovery settings from the persisted settings.
        /// </summary>
        private void LoadDiscoverySettings()
        {
            try
            {
                // Only the built-in defaults are set here; persisted settings are read in
                // LoadFavourites.
                this._defaultSettings = DiscoverySettings.Default;
            }
            catch (Exception ex)
            {
                Log.Error("Exception occurred when loading discovery settings: " + ex.Message);
            }
        }

        /// <summary>
        /// Loads the favourites.
        /// </summary>
        public void LoadFavourites(DeviceMonitoringOptions monitoring)
        {
            this._monitoringOptions = monitoring;

            try
            {
                DiscoveryXMLFileHelper discoveryXmlFileHelper = new DiscoveryXMLFileHelper();
                discoveryXmlFileHelper.LoadDiscoverySettings();

                // The file settings replace the defaults, and the favourites below are filtered
                // against them, not against Settings.
                this._defaultSettings = discoveryXmlFileHelper.ConnectionSettings ?? DiscoverySettings.Default;
                if (discoveryXmlFileHelper.FavouriteDrives != null)
                {
                    foreach (DiscoveredDrive drive in discoveryXmlFileHelper.FavouriteDrives)
                    {
                        // Only add favourite drive if user allows discoverey of the drive comms type...
                        // Serial protocols are currently SimpleDSL and ModbusRTU
                        if (drive.Protocol.Value == Protocol.T_PROTOCOL.RTU && this._defaultSettings.ScanRTU)
                        {

                            // Additionally move through serial ports to make sure supporting the correct RTU protocol...
                            foreach (FenveZa.CommsServer.ComPortInformation comp_port in this._defaultSettings.AllSerialPorts)
                            {
                                if (comp_port.PortNumber == drive.Protocol.ComPort)
                                {
                                    if (drive.Address.PrimaryAddressAsInteger < this._defaultSettings.StartRtuNode || drive.Address.PrimaryAddressAsInteger > this._defaultSettings.EndRtuNode)
                                    {
                                        // The address is out of range, so the drive is skipped; a
                                        // matching port can only occur once, so the port search
                                        // also stops.
                                        break;
                                    }

                                    AddDiscoveredDrive(drive, DriveDiscoveryStatus.StandardDiscovery);
                                    break;
                                }
                            }
                        }
                        else if (drive.Protocol.Value == Protocol.T_PROTOCOL.ETHERNET && this._defaultSettings.ScanEthernet)
                        {
                            // Ethernet favourites are added whenever Ethernet scanning is enabled,
                            // with no address range check.
                            AddDiscoveredDrive(drive, DriveDiscoveryStatus.StandardDiscovery);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("Exception occurred when loading discovery settings: " + ex.Message);
            }
        }

        /// <summary>
        /// Gets an existing discovered drive based on the queried drive.
        /// </summary>
        /// <param name="discoveredDrive">The discovered drive.</param>
        /// <returns>The discovered and monitored drive if match found; otherwise null.</returns>
        public IDiscoveredAndMonitoredDrive GetDiscoveredAndMonitoredDrive(DiscoveredDrive discoveredDrive)
        {
            IDiscoveredAndMonitoredDrive driveSlave = null;
            if (discoveredDrive != null)
            {
                // Unconfigured nodes are searched before configured drives, so if an address
                // appears in both lists the unconfigured entry is returned.
                foreach (IDiscoveredAndMonitoredDrive driveSlaveX in this.DiscoveredUnconfiguredNodes)
                {
                    if (driveSlaveX.CommsDiscoveredDrive.Address.WholeAddressAsString == discoveredDrive.Address.WholeAddressAsString)
                    {
                        driveSlave = driveSlaveX;
                        break;
                    }
                }

                if (driveSlave == null)
                {
                    foreach (IDiscoveredAndMonitoredDrive driveSlaveX in this.DiscoveredDrives)
                    {
                        if (driveSlaveX.CommsDiscoveredDrive.Address.WholeAddressAsString == discoveredDrive.Address.WholeAddressAsString)
                        {
                            driveSlave = driveSlaveX;
                            break;
                        }
                    }
                }
            }

            return driveSlave;
        }

        /// <summary>
        /// Adds a new discovered drive to the internal monitoring collection.
        /// </summary>
        /// <param name="discoveredDrive">The discovered drive.</param>
        /// <param name="discoveryStatus">The initial discovery status.</param>
        public void AddDiscoveredDrive(DiscoveredDrive discoveredDrive, DriveDiscoveryStatus discoveryStatus)
        {
            bool newDiscovery;

            this.AddDiscoveredDrive(discoveredDrive, discoveryStatus, this.DiscoveredDrives, out newDiscovery);
        }

        /// <summary>
        /// Adds a new discovered drive to the specified drive collection.
        /// </summary>
        /// <param name="discoveredDrive">The discovered drive.</param>
        /// <param name="discoveryStatus">The initial discovery status.</param>
        /// <param name="driveCollection">The drive collection to add the drive to.</param>
        /// <param name="newDiscovery">True if the drive was discovered; false if the attributes were updated on an existing drive.</param>
        /// <returns>The discovered drive; otherwise null if the drive is not supported.</returns>
        public IDiscoveredAndMonitoredDrive AddDiscoveredDrive(DiscoveredDrive discoveredDrive, DriveDiscoveryStatus discoveryStatus, System.Collections.ObjectModel.ObservableCollection<IDiscoveredAndMonitoredDrive> driveCollection, out bool newDiscovery)
        {
            // A null collection yields an empty match list, so a new drive object is built and
            // returned but not stored anywhere.
            List<IDiscoveredAndMonitoredDrive> currentCollection = driveCollection == null
                ? new List<IDiscoveredAndMonitoredDrive>()
                : driveCollection.Where(x => x.DiscoveredDriveMatch(discoveredDrive)).ToList();

            if (driveCollection != null && currentCollection.Count > 0)
            {
                // A drive seen again in an Append run loses AutoDiscoverResume, so it survives the
                // pruning in OnDiscoveryComplete.
                currentCollection.Where(x => x.DriveDiscoveredStatus == DriveDiscoveryStatus.AutoDiscoverResume).ToList().ForEach(
                    x =>
                        {
                            x.DriveDiscoveredStatus = DriveDiscoveryStatus.Discovered;
                        });

                // Only the first match is updated, although all matches have their status reset
                // above.
                var drive = currentCollection.First();
                drive.UpdateDiscoveredDrive(discoveredDrive);
                newDiscovery = false;
                return drive;
            }

            // Get a classifier that supports this drive
            // Unforunately we need to run the DiscoveredDrive through here in this early phase - as class disocvery DOES NOT work within the SetDiscoveredAndMonitoredDrive()...
            FenveZa.Devices.IClassifier supportedClassifier = this._deviceManager.GetSupportedDevice(discoveredDrive.Derivative, discoveredDrive.DriveType);

            Log.Info(
                "Device supported check: Family={0}, Product={1}, Found classifier={2}", 
                discoveredDrive.Derivative,
                discoveredDrive.DriveType,
                supportedClassifier == null ? "NONE - NOT SUPPORTED" : supportedClassifier.ToString());

            if (supportedClassifier != null)
            {
                DiscoveredAndMonitoredDrive drive;
                drive = new DiscoveredAndMonitoredDrive(discoveredDrive, discoveryStatus);

                // Only Ethernet drives are tied to the interface currently being scanned; serial
                // drives keep no interface.
                if (this._currentNetworkInterface != null && drive.CommsDiscoveredDrive.Protocol.Value == Protocol.T_PROTOCOL.ETHERNET)
                {
                    drive.PcNetworkInterface = this._currentNetworkInterface;
                }

                if (this._deviceManager.IsClassifierSupportedByOEM(supportedClassifier))
                {
                    drive.MonitoringOptions = this._monitoringOptions;

                    // The one-shot status read applies only to drives found live by the explorer,
                    // not to favourites or resumed entries.
                    if ((this._monitoringOptions & DeviceMonitoringOptions.OneShotStatusWordsUpdate) == DeviceMonitoringOptions.OneShotStatusWordsUpdate &&
                        discoveryStatus == DriveDiscoveryStatus.Discovered)
                    {
                        drive.OneShotUpdateStatus();
                    }
                    
                    // DevicesFound drives are marked NotConfigured and never monitored. Others
                    // start monitoring at once only if no discovery is running; otherwise
                    // StartMonitoring picks them up when the run completes.
                    if (discoveryStatus != DriveDiscoveryStatus.DevicesFound)
                    {
                        if (!this._explorer.Running)
                        {
                            drive.SetMonitoring(true);
                        }
                    }
                    else
                    {
                        drive.DeviceStatus = (DeviceStatus)DiscoveredStatusCode.NotConfigured;
                    }
                }
                else
                {
                    // As we can reset the settings for the unknown drives, assume they're not supported by current VASK instead.
                    // e.g. A drive may be found nearby and appear a candidate, but the OEM may not support the specific drive type.
                    drive.DeviceStatus = (DeviceStatus)DiscoveredStatusCode.DerivativeNotContainedInOEM;
                }

                // Is a duplicate already exist in the boot-loader mode
                // If the previous device is know, we will also know the protocol is right so no need to check serial RTU..
                // Note, if we know about it, we could already be monitoring it, so will not mess with duplicate devicesin bootloader (safety feature) - it needs to be reset if it doesn't respons to reading the product code!
                if (drive.InBootloader && !discoveredDrive.Address.IsIPBased)
                {
                   // Indicate we cannot monitor the duplicate drives in boot-loader mode...
                   if (this._gotRtuDeviceInBootLoader)
                   {
                      // The rejected drive is disposed and null is returned, so callers such as
                      // OnNodeDiscovered raise no event for it.
                      drive.Dispose();
                      newDiscovery = false;
                      Log.Warn("Throwing away duplicate device in bootloader mode on RTU comms.");
                      return null;
                   }

                   this._gotRtuDeviceInBootLoader = true;
                }
                
                if (driveCollection != null)
                {
                    driveCollection.Add(drive);
                }

                newDiscovery = true;
                return drive;
            }

            newDiscovery = false;
            return null;
        }

        /// <summary>
        /// Removes a discovered drive from the DiscoveredDrives.
        /// </summary>
        /// <param name="discoveredDrive">The discovered drive.</param>
        public void RemoveDiscoveredDrive(DiscoveredDrive discoveredDrive)
        {
            var drive = this.DiscoveredDrives.FirstOrDefault(x => x.DiscoveredDriveMatch(discoveredDrive));
            if (drive != null)
            {
                Log.Debug("Removing discovered drive on address {0}", drive.CommsDiscoveredDrive.Address);

                // Monitoring is stopped before the drive is removed and disposed, so no background
                // read runs on a disposed drive.
                drive.SetMonitoring(false);
                this.DiscoveredDrives.Remove(drive);
                drive.Dispose();
            }
            else
            {
                Log.Warn("RemoveDiscoveredDrive given a unknown device.");
            }
        }

        /// <summary>
        /// Flashes the drive.
        /// </summary>
        /// <param name="discoveredDrive">The discovered drive.</param>
        public void FlashDevice(DiscoveredDrive discoveredDrive)
        {
            try
            {
                PhysicalAddress adapterphysicalAddress = null;
                IDiscoveredAndMonitoredDrive drive = this.GetDiscoveredAndMonitoredDrive(discoveredDrive);

                if (drive != null && drive.PcNetworkInterface != null)
                {
                    // Work out what is the ethernet interface the drive was discovered on
                    adapterphysicalAddress = drive.PcNetworkInterface.Interface.GetPhysicalAddress();
                }

                // If the drive has a MAC address, the identify request goes to that MAC. Otherwise
                // every option module that has an interface address is sent a request, in reverse
                // order.
                if (discoveredDrive.Address.MACAddress != null)
                {
                    // PhysicalAddress.Parse accepts '-' separators but not ':', so colons are
                    // converted first.
                    string mac = discoveredDrive.Address.MACAddress.Replace(':', '-');
                    PhysicalAddress physicalAddress = PhysicalAddress.Parse(mac);
                    // A null adapter means the request is not tied to one interface; the log shows
                    // this as "All".
                    Log.Info("Identify request sent to address {0} on adapter {1}", physicalAddress, adapterphysicalAddress == null ? "All" : adapterphysicalAddress.ToString());
                    this._explorer.NodeIdentifyRequest(physicalAddress, adapterphysicalAddress);
                }
                else
                {
                    for (int x = discoveredDrive.OptionModules.Count - 1; x >= 0; x--)
                    {
                        var optionModule = discoveredDrive.OptionModules[x];

                        if (optionModule.InterfaceAddress != null)
                        {
                            if (optionModule.Address.MACAddress != null)
                            {
                                // This is pretty dumb. PhysicalAddress.Parse(string) doesn't allow the ':' character, but
                                // MACAddress does. It's the same as as IPAddress.Parse cant parse the address with a port.
                                string mac = optionModule.Address.MACAddress.Replace(':', '-');
                               
                                PhysicalAddress physicalAddress = PhysicalAddress.Parse(mac);
                                Log.Info("Identify request sent to address {0} on adapter {1}", mac, adapterphysicalAddress == null ? "All" : adapterphysicalAddress.ToString());
                                this._explorer.NodeIdentifyRequest(physicalAddress, adapterphysicalAddress);
                            }
                            else if (optionModule.Address.IsIPBased)
                            {
                                // Required due to Advent 2 / Solutions Module address data structure
                                string addr = optionModule.Address.PrimaryAddressAsString.Replace("(", string.Empty);
                                addr = addr.Replace(")", string.Empty);

                                IPAddress ip = IPAddress.Parse(addr);
                                Log.Info("Identify request sent to address {0} on adapter {1}", ip, adapterphysicalAddress == null ? "All" : adapterphysicalAddress.ToString());
                                this._explorer.NodeIdentifyRequest(ip, adapterphysicalAddress);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Parse errors and explorer failures are only logged, so the identify request is
                // skipped without notifying the caller.
                Log.Warn("NodeIdentifyException: Unable to find physical address of drive - {0}", e.InnerException);
            }
        }

        /// <summary>
        /// Tries to identify the device.
        /// </summary>
        /// <param name="device">The device.</param>
        public void FlashDevice(FenveZa.Devices.IDevice device)
        {
            // Slot 0 stands for the host: every populated slot device is identified instead of the
            // host itself.
            if (device.SlotNumber == 0)
            {
                foreach (var slot in device.Slots)
                {
                    if (slot.Device != null)
                    {
                        this.InternalFlashDevice(slot.Device);
                    }
                }
            }
            else
            {
                this.InternalFlashDevice(device);
            }
        }

        /// <summary>
        /// Updates the connection settings.
        /// </summary>
        /// <param name="newConnectionSettings">The new settings.</param>
        public void UpdateConnectionSettings(DiscoverySettings newConnectionSettings)
        {
            this._defaultSettings = newConnectionSettings;
            // Also pushes the new values into the persisted defaults, so future fallbacks in
            // StartDiscovery use them.
            DiscoverySettings.SetDefaults(newConnectionSettings, false, true);
        }

        /// <summary>
        /// Updates the connected drive settings.
        /// </summary>
        /// <param name="oldConnectionSettings">The old connection settings.</param>
        /// <param name="newConnectionSettings">The new connection settings.</param>
        public void UpdateConnectedDriveSettings(Connection.CommsAddress oldConnectionSettings, Connection.CommsAddress newConnectionSettings)
        {
            Protocol protocol = Protocol.EthernetProtocol();
            // The old entry is rebuilt from its IP address and slot so that DiscoveredDriveMatch
            // can find it in the list.
            CommsAddress commsAddress = CommsAddress.CreateIPAddressWithOption(oldConnectionSettings.IPAddress, oldConnectionSettings.Slot);
            DiscoveredDrive oldDiscoveredDrive = new DiscoveredDrive(protocol, commsAddress);

            // First throws if the old address is not in DiscoveredDrives; a non-IP new address
            // makes IPAddress.Parse throw after that, before anything has been removed.
            IDiscoveredAndMonitoredDrive drive = this.DiscoveredDrives.First(x => x.DiscoveredDriveMatch(oldDiscoveredDrive));

            IPAddress newIPAddress = IPAddress.Parse(newConnectionSettings.IPAddress);

            // The status is carried over to the re-added drive, so its pruning and monitoring
            // behaviour is unchanged.
            DriveDiscoveryStatus discoveryStatus = drive.DriveDiscoveredStatus;
            drive.SetMonitoring(false);
            this.DiscoveredDrives.Remove(drive);
            drive.Dispose();

            // The new entry always uses slot 0, whatever slot the old address had.
            CommsAddress withAddress = CommsAddress.CreateIPAddressWithOption(newIPAddress.ToString(), 0);
            Protocol withProtocol = Protocol.EthernetProtocol();
            DiscoveredDrive newDiscoveredDrive = new DiscoveredDrive(withProtocol, withAddress);

            this.AddDiscoveredDrive(newDiscoveredDrive, discoveryStatus);
            
            if (this.UpdatedDriveEvent != null)
            {
                this.UpdatedDriveEvent(newDiscoveredDrive);
            }
        }

        /// <summary>
        /// Configure Settings
        /// </summary>
        /// <param name="dicoveredDrive">The previously discovered drive</param>
        /// <param name="ipAddress">New IP Address</param>
        /// <param name="macAddress">Drives MAC/Physical Address to locate the correct node from the DriveDiscovery collection</param>
        /// <param name="dhcpEnabled">Enable DHCP</param>
        /// <param name="netmask">IPv4 Netmask (Network Mask)</param>
        /// <param name="gateway">IPv4 Gateway</param>
        /// <returns>True if the address was sent, otherwise false if the address was not sent</returns>
        public bool ConfigureDriveSettings(DiscoveredDrive dicoveredDrive, IPAddress ipAddress, string macAddress, bool dhcpEnabled, IPAddress netmask, IPAddress gateway)
        {
            bool sendStatus = true;
            DiscoveredUnconfiguredNode tempDiscoveredUnconfiguredNode = null;

            // The lookup is by exact MAC string on the explorer's own list, so the format must
            // match what the explorer reports.
            foreach (DiscoveredUnconfiguredNode discoveredUnconfiguredNode in this._explorer.DiscoveredUnconfiguredNodes)
            {
                if (discoveredUnconfiguredNode.Address.MACAddress == macAddress)
                {
                    tempDiscoveredUnconfiguredNode = discoveredUnconfiguredNode;
                    break;
                }
            }

            if (tempDiscoveredUnconfiguredNode == null)
            {
                Log.Info("Discovered un-configured node was not found in the array of DiscoveredUnconfiguredNodes");
                sendStatus = false;
            }
            else
            {
                tempDiscoveredUnconfiguredNode.Address = CommsAddress.CreateIPAddress(ipAddress.ToString());
                tempDiscoveredUnconfiguredNode.Address.DhcpEnabled = dhcpEnabled;
                // gateway and netmask must be non-null; ToString on a null would throw.
                tempDiscoveredUnconfiguredNode.Address.Gateway = gateway.ToString();
                tempDiscoveredUnconfiguredNode.Address.Netmask = netmask.ToString();

                // Set sends the new address; if it fails, the node stays in the list and is not
                // queued for a recheck.
                if (!tempDiscoveredUnconfiguredNode.Set(string.Empty, string.Empty))
                {
                    Log.Info("Discovered un-configured node could not re-set the address properties");
                    sendStatus = false;
                }
            }

            // If the settings are sent...
            if (sendStatus)
            {
                // Now remove this drive from the Discovered Unconfigured Nodes so that it doesn;t appear anymore - it will be added back to the list by event the manager...
                foreach (IDiscoveredAndMonitoredDrive driveMonitoring in this.DiscoveredUnconfiguredNodes)
                {
                    if (driveMonitoring.CommsDiscoveredDrive.Address.MACAddress == macAddress)
                    {
                        // Removing inside the foreach is safe only because the loop breaks right
                        // after.
                        this.DiscoveredUnconfiguredNodes.Remove(driveMonitoring);
                        break;
                    }
                }

                // The MAC is queued so that completed runs keep restarting discovery until the
                // node no longer shows up as unconfigured, up to MaxRetry restarts.
                if (!this._pendingUnconfiguredNodeMacAddresses.Contains(macAddress))
                {
                    this._pendingUnconfiguredNodeMacAddresses.Add(macAddress);

                    this._retry = DeviceDiscovery.MaxRetry;     // Reset the retry counter...
                }
            }

            return sendStatus;
        }

        /// <summary>
        /// Called when the node is discovered.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The event argument.</param>
        private void OnNodeDiscovered(object sender, NodeDiscoveredEventArgs args)
        {
            Log.Info("Node discovered on address {0}", args.Node.Address);

            bool newDiscovery;
            IDiscoveredAndMonitoredDrive drive = this.AddDiscoveredDrive((DiscoveredDrive)args.Node, DriveDiscoveryStatus.Discovered, this.DiscoveredDrives, out newDiscovery);
            if (drive != null)
            {
                if (this.NodeDiscovered != null)
                {
                    this.NodeDiscovered(this, new DiscoveredNodeEventArgs(drive, newDiscovery));
                }
            }
        }

        /// <summary>
        /// Called when the discovery has completed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        private void OnDiscoveryComplete(object sender)
        {
            // Taken before the flag is reset below, so subscribers to DiscoveryCompleted can tell
            // a user cancel from a normal end.
            this.WasDiscoveryCancelled = this.IsDiscoveryStopping;

            Log.Info("Discovery completed.");
            this._explorer.Stop();

            // An abort set by Clear during a run is finished here once the explorer has stopped.
            // The flag is reset first so that Clear does not return early.
            if (this._abortDiscovery)
            {
                this._abortDiscovery = false;
                this.IsDiscoveryStopping = false;
                this.Clear();
            }
            else
            {
                // Picks up unconfigured nodes reported on the last interface, since
                // OnLookingOnNetwork handles only the earlier ones.
                this.AddUnconfiguredNodes();

                // A cancelled run saw only some drives, so it never prunes; RetainUndiscovered
                // also keeps previous drives.
                if (!this.WasDiscoveryCancelled && (this._options & DiscoveryOptions.RetainUndiscovered) != DiscoveryOptions.RetainUndiscovered)
                {
                    // Remove previous discoveries that have not been discovered...
                    var remove = this.DiscoveredDrives.Where(x => x.DriveDiscoveredStatus == DriveDiscoveryStatus.AutoDiscoverResume).ToList();

                    foreach (IDiscoveredAndMonitoredDrive drive in remove)
                    {
                        this.DiscoveredDrives.Remove(drive);
                    }
                }

                this.IsDiscoveryStopping = false;

                this.StartMonitoring();
            }

            if (this.DiscoveryCompleted != null)
            {
                this.DiscoveryCompleted(this, EventArgs.Empty);
            }

            // Runs after DiscoveryCompleted is raised, so the restart's DiscoveryStarted follows
            // the completion event.
            if (!this.WasDiscoveryCancelled && this.CheckPendingUnconiguredNodesResolved())
            {
                this.StartDiscovery(this.Settings, this._options, this._monitoringOptions);
            }
        }

        /// <summary>
        /// Called when the network explorer has switched to a new interface.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The event argument.</param>
        private void OnLookingOnNetwork(object sender, LookingOnNetworkEventArgs args)
        {
            // Unconfigured nodes found so far are collected under the old interface before it is
            // replaced.
            this.AddUnconfiguredNodes();
            this._currentNetworkInterface = new NetworkInterfaceData(args.NetworkInterface);

            if (this.LookingOnNetwork != null)
            {
                this.LookingOnNetwork(args.NetworkInterface);
            }
        }

        /// <summary>
        /// Called when the network explorer is looking for a specific node.
        /// <para/>
        /// This is basically a UI state setup method.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The event argument.</param>
        private void OnLookingForNode(object sender, LookingForNodeEventArgs args)
        {
            if (this.LookingForNode != null)
            {
                this.LookingForNode(args.Address, args.Protocol);
            }
        }

        /// <summary>
        /// Adds new unconfigured nodes to the DiscoveredUnconfiguredNodes collection.
        /// </summary>
        private void AddUnconfiguredNodes()
        {
            if (this._currentNetworkInterface != null)
            {
                // Only deal with new entries indexed by _nextUnconfiguredNodeIndex.
                while (this._nextUnconfiguredNodeIndex < this._explorer.DiscoveredUnconfiguredNodes.Count)
                {
                    DiscoveredUnconfiguredNode node = this._explorer.DiscoveredUnconfiguredNodes[this._nextUnconfiguredNodeIndex];
                    DiscoveredDrive discoveredDrive = new DiscoveredDrive(node.Protocol, node.Address);
                    // A node already known as a configured drive is not listed as unconfigured,
                    // though its index still advances.
                    if (!this.DiscoveredDrives.Any(x => x.DiscoveredDriveMatch(discoveredDrive)))
                    {
                        DiscoveredAndMonitoredDrive drive = new DiscoveredAndMonitoredDrive(node)
                        {
                            PcNetworkInterface = this._currentNetworkInterface
                        };

                        this.DiscoveredUnconfiguredNodes.Add(drive);
                    }

                    this._nextUnconfiguredNodeIndex++;
                }
            }
        }

        /// <summary>
        /// Checks pending discovered unconfigured nodes which need to be resolved.
        /// If there are un-configured nodes still, then reset the discoveredDrives collection and kick off another discovery request at this point.
        /// </summary>
        /// <returns>True if there are unconfigured pending nodes which need handing back to the configurator; otherwise false.</returns>
        private bool CheckPendingUnconiguredNodesResolved()
        {
            // Walks backwards so that RemoveAt does not shift entries not yet checked. A MAC no
            // longer reported as unconfigured counts as resolved and is dropped.
            for (int x = this._pendingUnconfiguredNodeMacAddresses.Count - 1; x >= 0; x--)
            {
                bool found = false;
                string mac = this._pendingUnconfiguredNodeMacAddresses[x];
                foreach (DiscoveredUnconfiguredNode discoveredUnconfiguredNode in this._explorer.DiscoveredUnconfiguredNodes)
                {
                    if (discoveredUnconfiguredNode.Address.MACAddress == mac)
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    this._pendingUnconfiguredNodeMacAddresses.RemoveAt(x);
                }
            }

            // Each restart uses up one retry. With MaxRetry of 3, at most 3 restarts follow the
            // last ConfigureDriveSettings call, and then all pending MACs are dropped.
            if (this._pendingUnconfiguredNodeMacAddresses.Count > 0 && this._retry > 0)
            {
                this._retry--;
            }
            else
            {
                this._retry = 0;

                this._pendingUnconfiguredNodeMacAddresses.Clear();
            }

            if (this._pendingUnconfiguredNodeMacAddresses.Count <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Flashes the device.
        /// </summary>
        /// <param name="device">The device.</param>
        private void InternalFlashDevice(FenveZa.Devices.IDevice device)
        {
            try
            {
                var sp = device as IConnectionSettingsProvider;
                if (sp != null)
                {
                    var address = sp.Settings.Address;
                    // Only IP addressed devices can be identified; serial devices are skipped
                    // without logging.
                    if (!address.IsIPAddress)
                    {
                        return;
                    }

                    Log.Info("Identify request sent to address {0}", address.IPAddress); 
                    // A null adapter does not restrict the request to any particular interface.
                    this._explorer.NodeIdentifyRequest(address.NetIPAddress, null);
                }
            }
            catch (Exception)
            {
                Log.Warn("NodeIdentifyException: Unable to issue request");
            }
        }
    }
}
