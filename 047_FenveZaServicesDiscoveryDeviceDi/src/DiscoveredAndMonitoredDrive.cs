/*
 * Wraps a discovered drive for display and keeps its name and run status current over the comms
 * server. Drives come from discovery, from an unconfigured node or from stored XML, and
 * UpdateDiscoveredDrive or Refresh later swap or re-check that data. SetMonitoring starts or stops
 * two independent monitors, chosen by MonitoringOptions flags: a dispatcher timer that asks for
 * the drive title, and a value monitor that watches the status parameter. OneShotUpdateStatus
 * performs a single status read when continuous monitoring is not supplying it. For unreachable IP
 * drives, WorkOutWhyUnreachable compares the drive's address and DHCP state with the PC adapter to
 * choose a reason text. Name, status and reachability changes raise NotifyUpdateDrive.
 */
namespace FenveZa.Services.Discovery.DeviceDiscoveryService
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Windows.Threading;
    using System.Xml.Linq;
    using FenveZa.CommsServer;
    using CommsAddress = FenveZa.Connection.CommsAddress;
    using IPAddressOptions = FenveZa.Connection.IPAddressOptions;
    using FenveZa.CommsServer.Utils;
    using FenveZa.Common.Utils.MVVM.ViewModels;
    using FenveZa.Devices;
    using FenveZa.Services.Discovery.DeviceDiscoveryService.Strings;

    /// <summary>
    /// The discovered and monitored drive.
    /// </summary>
    public sealed class DiscoveredAndMonitoredDrive : ViewModelBase, IDiscoveredAndMonitoredDrive, IDisposable
    {
        /// <summary>
        /// Seconds between title requests from the drive name timer.
        /// </summary>
        private const int NameMonitorFrequency = 3;
        /// <summary>
        /// Menu and parameter of the status value; both the value monitor and the one-shot read use
        /// this pair, and OnStatusCommsResponse checks a reply against it.
        /// </summary>
        private const int StatusMonitorMenu = 10;
        private const int StatusMonitorParameter = 101;
        
        /// <summary>
        /// XML element name that is written by SaveDrivesToXmlElement and read by
        /// LoadDrivesFromXElements, so both sides must keep using it.
        /// </summary>
        private const string DiscoveredAndMonitoredDriveElementName = "DriveItem";

        private static readonly NLog.Logger Log = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Created on the first start of name monitoring and reused on each later start; Dispose
        /// detaches it.
        /// </summary>
        private DispatcherTimer driveNameMonitorTimer;
        /// <summary>
        /// Sends the identify requests for the drive name; its replies arrive in OnCommsResponse.
        /// </summary>
        private ASynchronousCommsUser asynCommsUser;
        /// <summary>
        /// Non-null only while a one-shot status read is pending; the response handler or
        /// ReleaseStatusCommsUser sets it back to null.
        /// </summary>
        private ASynchronousCommsUser initialStatusUpdateCommsUser;
        private DeviceStatus deviceStatus;
        private IDeviceProvider deviceProvider;
        private string deviceTypeName;
        /// <summary>
        /// True once Go has succeeded on asynCommsUser; cleared when name monitoring stops so the
        /// next tick calls Go again with the current protocol.
        /// </summary>
        private bool asyncCommsStarted;
        /// <summary>
        /// The monitoring state last requested through SetMonitoring; a repeated request for the
        /// same state is ignored.
        /// </summary>
        private bool isMonitoring;
        /// <summary>
        /// Filled in by WorkOutWhyUnreachable and cleared by Refresh when the drive becomes
        /// reachable.
        /// </summary>
        private string unreachableReason;
        private string unreachableReasonDetail;
        /// <summary>
        /// Backing delegate for NotifyUpdateDrive, kept as a field so this class can invoke it
        /// directly.
        /// </summary>
        private EventHandler NotifyUpdateDriveHandler;
        
        /// <summary>
        /// Leaves DriveDiscoveredStatus at its default value and does not compute Warning.
        /// </summary>
        public DiscoveredAndMonitoredDrive(DiscoveredDrive commsDiscoveredDrive)
        {
            this.CommsDiscoveredDrive = commsDiscoveredDrive;
            this.deviceStatus = DeviceStatus.DeviceStatus_Unknown;
            this.PcNetworkInterface = null;
        }

        /// <summary>
        /// CheckForWarnings must run after the status is assigned, because a warning is only raised
        /// for a Reachable drive.
        /// </summary>
        public DiscoveredAndMonitoredDrive(DiscoveredDrive commsDiscoveredDrive, DriveDiscoveryStatus status)
        {
            this.CommsDiscoveredDrive = commsDiscoveredDrive;
            this.deviceStatus = DeviceStatus.DeviceStatus_Unknown;
            this.DriveDiscoveredStatus = status;
            this.CheckForWarnings();
            this.PcNetworkInterface = null;
        }

        /// <summary>
        /// Builds a drive record from an unconfigured node. It is marked Unreachable, and its type
        /// name is preset from the node so that DriveTypeName never needs to query the device
        /// provider.
        /// </summary>
        public DiscoveredAndMonitoredDrive(DiscoveredUnconfiguredNode unreachableDrive)
        {
            this.CommsDiscoveredDrive = new DiscoveredDrive(unreachableDrive.Protocol, unreachableDrive.Address);
            this.CommsDiscoveredDrive.DriveName = string.Empty;
            this.deviceTypeName = unreachableDrive.TypeName;
            this.DriveDiscoveredStatus = DriveDiscoveryStatus.Unreachable;
            this.deviceStatus = DeviceStatus.DeviceStatus_Unknown;
            this.PcNetworkInterface = null;
        }

        /// <summary>
        /// Private field for <see cref="DeviceValueMonitor"/>.
        /// Refreshed with find operation.
        /// </summary>
        private DeviceValueMonitor DeviceValueMonitor { get; set; }
        
        /// <summary>
        /// Private field for <see cref="DiscoveredDrive"/>.
        /// Updated by find operation.
        /// </summary>
        public DiscoveredDrive CommsDiscoveredDrive { get; private set; }

        /// <summary>
        /// Gets the CommsAddress.
        /// Updated by find operation.
        /// </summary>
        public FenveZa.Connection.CommsAddress Address
        {
            // Builds a new CommsAddress on every read. IP drives use the whole address string
            // alone; any other address also carries the protocol's COM port.
            get
            {
                string wholeAddress = this.CommsDiscoveredDrive.Address.WholeAddressAsString;

                if (this.CommsDiscoveredDrive.Address.IsIPBased)
                {
                    return new FenveZa.Connection.CommsAddress(wholeAddress);
                }

                return new FenveZa.Connection.CommsAddress(
                    wholeAddress, -2, this.CommsDiscoveredDrive.Protocol.ComPort);
            }
        }

        /// <summary>
        /// Gets the BaudRate.
        /// Updated by find operation.
        /// </summary>
        public int BaudRate
        {
            // Converts the protocol's baud enum to bits per second, for example BAUD_57600 gives
            // 57600. Any non-RTU protocol gives 19200. An unlisted RTU value is logged and also
            // gives 19200.
            get
            {
                if (this.CommsDiscoveredDrive.Protocol.Value == Protocol.T_PROTOCOL.RTU)
                {
                    switch (this.CommsDiscoveredDrive.Protocol.BaudRate)
                    {
                        case FenveZa.CommsServer.BaudRate.T_BAUD_RATE.BAUD_19200:
                            return 19200;

                        case FenveZa.CommsServer.BaudRate.T_BAUD_RATE.BAUD_38400:
                            return 38400;

                        case FenveZa.CommsServer.BaudRate.T_BAUD_RATE.BAUD_57600:
                            return 57600;

                        case FenveZa.CommsServer.BaudRate.T_BAUD_RATE.BAUD_115200:
                            return 115200;

                        default:
                            Log.Error<BaudRate.T_BAUD_RATE>("Unknown baudrate returned from comms discoverd drive {0}", this.CommsDiscoveredDrive.Protocol.BaudRate);                                                        
                            break;
                    }
                }

                return 19200;
            }
        }

        /// <summary>
        /// Gets or sets the DriveStatus.
        /// </summary>
        public new DeviceStatus DeviceStatus
        {
            // Hides the base class member of the same name.
            get
            {
                return this.deviceStatus;
            }

            set
            {
                // Raises NotifyUpdateDrive on every assignment, even when the value is the same,
                // so repeated monitor updates each produce a notification.
                this.deviceStatus = value;
                if (this.NotifyUpdateDriveHandler != null)
                {
                    this.NotifyUpdateDriveHandler(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Flags that SetMonitoring, UpdateDiscoveredDrive, Refresh and OneShotUpdateStatus read to
        /// decide which monitors and reads to run.
        /// </summary>
        public DeviceMonitoringOptions MonitoringOptions { get; internal set; }

        /// <summary>
        /// Gets the DriveType.
        /// Updated by find operation.
        /// </summary>
        public DriveType DriveType
        {
            get { return (DriveType)this.CommsDiscoveredDrive.DriveType; }
        }

        /// <summary>
        /// Gets the DriveTypeName.
        /// Updated by find operation.
        /// </summary>
        public string DriveTypeName
        {
            // A non-null cached name is returned without a lookup. Otherwise the provider
            // classifier is asked for the current drive type and derivative, and a name is stored
            // once one is found. If the provider or the classifier is null, the result stays null
            // and the lookup is retried on the next read.
            get
            {
                if (this.deviceTypeName != null)
                {
                    return this.deviceTypeName;
                }

                int driveType = this.CommsDiscoveredDrive.DriveType;
                int derivative = this.CommsDiscoveredDrive.Derivative;

                if (this.GetDeviceProvider() != null)
                {
                    IClassifier deviceClassifier = this.GetDeviceProvider().GetClassifier(driveType, derivative, 0);

                    if (deviceClassifier != null)
                    {
                        this.deviceTypeName = deviceClassifier.DeviceName;
                    }
                }       
                return this.deviceTypeName;
            }   
        }

        /// <summary>
        /// Gets the DriveName.
        /// Updated by AsyncCommsUser. Also used by DDS processor,
        /// resulting in updates on Execute and Update.
        /// </summary>
        public string DriveName
        {
            // Returns the discovered name with surrounding white space trimmed, or an empty string
            // when no name is known yet.
            get
            {
                if (this.CommsDiscoveredDrive.DriveName != null)
                {
                    return this.CommsDiscoveredDrive.DriveName.Trim();   
                }

                return string.Empty;
            }                
        }

        /// <summary>
        /// Gets a value indicating whether this drive is in the boot-loader.
        /// </summary>
        public bool InBootloader
        {
            // Lower-cases the name first, so for example "BOOT Loader" counts as being in the
            // boot-loader. An empty name gives false.
            get 
            {
                return this.DriveName.ToLower().Contains("boot");
            }    
        }

        /// <summary>
        /// Gets or sets the <see cref="DriveDiscoveryStatus"/>.
        /// </summary>
        public DriveDiscoveryStatus DriveDiscoveredStatus { get; set; }

        /// <summary>
        /// Gets the <see cref="DeviceStatus"/> converted into a string format.
        /// </summary>
        public string DeviceStatusAsString
        {
            // Unknown maps to an empty string. Any status value that has no case here, including
            // raw values cast from a device reply, shows as the Running text.
            get
            {
                switch (this.DeviceStatus)
                {
                    case DeviceStatus.DeviceStatus_Unsupported:
                        return SR.DeviceStatus_Unsupported;
                    case DeviceStatus.DeviceStatus_Unknown:
                        return string.Empty;
                    case DeviceStatus.DeviceStatus_NoComms:
                        return SR.DeviceStatus_NoComms;
                    case DeviceStatus.DeviceStatus_Inhibited:
                        return SR.DeviceStatus_Inhibited;
                    case DeviceStatus.DeviceStatus_Ready:
                        return SR.DeviceStatus_Ready;
                    case DeviceStatus.DeviceStatus_Stop:
                        return SR.DeviceStatus_Stop;
                    case DeviceStatus.DeviceStatus_Scan:
                        return SR.DeviceStatus_Scan;
                    case DeviceStatus.DeviceStatus_Run:
                        return SR.DeviceStatus_Run;
                    case DeviceStatus.DeviceStatus_SupplyLoss:
                        return SR.DeviceStatus_SupplyLoss;
                    case DeviceStatus.DeviceStatus_Deceleration:
                        return SR.DeviceStatus_Deceleration;
                    case DeviceStatus.DeviceStatus_DcInjection:
                        return SR.DeviceStatus_DcInjection;
                    case DeviceStatus.DeviceStatus_Position:
                        return SR.DeviceStatus_Position;
                    case DeviceStatus.DeviceStatus_Tripped:
                        return SR.DeviceStatus_Tripped;
                    case DeviceStatus.DeviceStatus_Active:
                        return SR.DeviceStatus_Active;
                    case DeviceStatus.DeviceStatus_Off:
                        return SR.DeviceStatus_Off;
                    case DeviceStatus.DeviceStatus_Hand:
                        return SR.DeviceStatus_Hand;
                    case DeviceStatus.DeviceStatus_Auto:
                        return SR.DeviceStatus_Auto;
                    case DeviceStatus.DeviceStatus_Heat:
                        return SR.DeviceStatus_Heat;
                    case DeviceStatus.DeviceStatus_UnderVoltage:
                        return SR.DeviceStatus_UnderVoltage;
                    default:
                        return SR.DeviceStatus_Running;
                }
            }
        }

        /// <summary>
        /// Raised when the status or name changes, after UpdateDiscoveredDrive and after Refresh.
        /// </summary>
        public event EventHandler NotifyUpdateDrive
        {
            add { this.NotifyUpdateDriveHandler += value; }
            remove { this.NotifyUpdateDriveHandler -= value; }
        }

        /// <summary>
        /// Gets the <see cref="IDeviceProvider"/>.
        /// </summary>
        /// <returns>
        /// The <see cref="IDeviceProvider"/>.
        /// </returns>
        private IDeviceProvider GetDeviceProvider()
        {
            // Caches the provider only once it is non-null, so each call retries the database
            // lookup until that happens.
            if (this.deviceProvider == null)
            {
                this.deviceProvider = DatabaseClient.DeviceProvider.GetDeviceProvider();
                if (this.deviceProvider == null)
                {
                    Log.Warn("Get device provider returns null");
                }
            }

            return this.deviceProvider;
        }

        /// <summary>
        /// Turns the name monitor and the status monitor on or off, depending on MonitoringOptions.
        /// </summary>
        public void SetMonitoring(bool monitor)
        {
            Log.Debug<bool, DeviceMonitoringOptions>("SetMonitoring={0}. MonitorOptions={1}", monitor, this.MonitoringOptions);

            // With monitoring Disabled, or when the requested state matches isMonitoring, nothing
            // changes; isMonitoring is updated only past this point.
            if (this.MonitoringOptions == DeviceMonitoringOptions.Disabled || monitor == this.isMonitoring)
            {
                return;
            }

            this.isMonitoring = monitor;

            // Start of Drive Name Timer options
            if (this.MonitoringOptions.HasFlag(DeviceMonitoringOptions.DriveNameMonitoringEnabled))
            {
                // The timer and comms user are created together, only once, and kept for later
                // restarts.
                if (monitor && this.driveNameMonitorTimer == null)
                {
                    this.driveNameMonitorTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(DiscoveredAndMonitoredDrive.NameMonitorFrequency) };
                    this.driveNameMonitorTimer.Tick += this.DriveNameMonitorTimerTick;

                    this.asynCommsUser = new ASynchronousCommsUser();
                    this.asynCommsUser.Response += this.OnCommsResponse;
                }

                if (monitor)
                {
                    if (!this.driveNameMonitorTimer.IsEnabled)
                    {
                        Log.Debug<CommsAddress>("Started drive name monitor timer for node {0}", this.CommsDiscoveredDrive.Address);
                        this.driveNameMonitorTimer.Start();
                    }
                }
                else
                {
                    // Stopping the comms user and clearing asyncCommsStarted means the next start
                    // goes through Go again on the first tick.
                    if (this.driveNameMonitorTimer.IsEnabled)
                    {
                        this.driveNameMonitorTimer.Stop();
                        this.asynCommsUser.Stop();
                        this.asyncCommsStarted = false;
                        Log.Debug<CommsAddress>("Stopped drive name monitor timer & comms for node {0}", this.CommsDiscoveredDrive.Address);
                    }
                }
            }

            // Start of Drive Status Options
            if (this.MonitoringOptions.HasFlag(DeviceMonitoringOptions.DeviceStatusMonitoringEnabled)
                || this.MonitoringOptions.HasFlag(DeviceMonitoringOptions.DeviceStatusOnceMonitoringEnabled))
            {
                // The value monitor does not survive a stop: it is created on start and disposed
                // on stop, so each restart uses the current address and protocol.
                if (this.DeviceValueMonitor == null)
                {
                    if (monitor)
                    {
                        Log.Debug<CommsAddress>("Starting drive status monitor for node {0}", this.CommsDiscoveredDrive.Address);
                        this.DeviceValueMonitor = new DeviceValueMonitor(this.CommsDiscoveredDrive.Address, this.CommsDiscoveredDrive.Protocol);
                        this.DeviceValueMonitor.DeviceUpdated += this.DeviceValueMonitorDeviceUpdated;
                        this.DeviceValueMonitor.AddMonitor(DiscoveredAndMonitoredDrive.StatusMonitorMenu, DiscoveredAndMonitoredDrive.StatusMonitorParameter);
                    }
                }
                else
                {
                    if (!monitor)
                    {
                        this.DeviceValueMonitor.DeviceUpdated -= this.DeviceValueMonitorDeviceUpdated;
                        this.DeviceValueMonitor.Dispose();
                        this.DeviceValueMonitor = null;
                        // Resets the shown status, which also raises NotifyUpdateDrive through the
                        // property setter.
                        this.DeviceStatus = DeviceStatus.DeviceStatus_Unknown;
                        Log.Debug<CommsAddress>("Stopped drive status monitor for node {0}", this.CommsDiscoveredDrive.Address);
                    }
                }
            }
        }

        /// <summary>
        /// Function used to determine if discoveredDrive is the same as the target drive.
        /// </summary>
        /// <param name="discoveredDrive">Device found by discovery manager. </param>
        /// <returns>
        /// True if Protocol value is the same and true if RTU drive type.
        /// </returns>
        public bool DiscoveredDriveMatch(DiscoveredDrive discoveredDrive)
        {
            // Both drives must use the same protocol. RTU drives also need the same primary
            // address, baud rate and COM port, and Ethernet drives only the same primary address.
            // Any other protocol never matches.
            bool match = false;

            if (discoveredDrive.Protocol.Value == this.CommsDiscoveredDrive.Protocol.Value)
            {
                if (discoveredDrive.Protocol.Value == Protocol.T_PROTOCOL.RTU
                    && discoveredDrive.Address.PrimaryAddressAsString == this.CommsDiscoveredDrive.Address.PrimaryAddressAsString
                    && discoveredDrive.Protocol.BaudRate == this.CommsDiscoveredDrive.Protocol.BaudRate
                    && discoveredDrive.Protocol.ComPort == this.CommsDiscoveredDrive.Protocol.ComPort)
                {
                    match = true;
                }
                else if (discoveredDrive.Protocol.Value == Protocol.T_PROTOCOL.ETHERNET
                    && discoveredDrive.Address.PrimaryAddressAsString == this.CommsDiscoveredDrive.Address.PrimaryAddressAsString)
                {
                    match = true;
                }
            }

            return match;
        }

        /// <summary>
        /// Function to request an update to the drive from the discoveredDrive passed in.
        /// </summary>
        /// <param name="commsDiscoveredDrive">Device passed from discovery manager.</param>
        public void UpdateDiscoveredDrive(DiscoveredDrive commsDiscoveredDrive)
        {
            // Monitoring is stopped before the drive data is replaced and started again
            // afterwards, so the restarted status monitor and the next name request use the new
            // address and protocol.
            bool monitoring = this.isMonitoring;

            if (monitoring)
            {
                this.SetMonitoring(false);
            }

            this.CommsDiscoveredDrive = commsDiscoveredDrive;

            if (monitoring)
            {
                this.SetMonitoring(true);
            }
            else if (this.MonitoringOptions.HasFlag(DeviceMonitoringOptions.DeviceStatusOneShotEnabled))
            {
                this.OneShotUpdateStatus();
            }

            if (this.NotifyUpdateDriveHandler != null)
            {
                this.NotifyUpdateDriveHandler(this, EventArgs.Empty);
            }
        }

        public void Refresh()
        {
            // Monitoring is paused while reachability is re-checked and then restarted, in the
            // same way as UpdateDiscoveredDrive.
            bool monitoring = this.isMonitoring;

            if (monitoring)
            {
                this.SetMonitoring(false);
            }

            // Only IP drives with a known PC interface are re-checked. An Unreachable drive now on
            // the adapter's subnet becomes Reachable, and its reason texts and warning are reset.
            // A drive is never marked Unreachable here.
            if (this.CommsDiscoveredDrive.Address.IsIPBased)
            {
                NetworkInterfaceData interfaceData = this.PcNetworkInterface;
                if (interfaceData != null)
                {
                    bool sameSubnet = interfaceData.IsOnSameSubnet(this.Address.NetIPAddress);

                    if (sameSubnet == true)
                    {
                        if (this.DriveDiscoveredStatus == DriveDiscoveryStatus.Unreachable)
                        {
                            this.DriveDiscoveredStatus = DriveDiscoveryStatus.Reachable;
                            this.unreachableReason = string.Empty;
                            this.unreachableReasonDetail = string.Empty;
                            this.CheckForWarnings();
                        }
                    }
                }
            }

            if (monitoring)
            {
                this.SetMonitoring(true);
            }
            else if (this.MonitoringOptions.HasFlag(DeviceMonitoringOptions.DeviceStatusOneShotEnabled))
            {
                this.OneShotUpdateStatus();
            }

            if (this.NotifyUpdateDriveHandler != null)
            {
                this.NotifyUpdateDriveHandler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Adapter of the PC that the drive was found through. It is null until assigned, which
        /// leaves reachability unknown.
        /// </summary>
        public NetworkInterfaceData PcNetworkInterface { get; internal set; }

        public bool IsUnreachable
        {
            get { return this.DriveDiscoveredStatus == DriveDiscoveryStatus.Unreachable; }
        }

        public string UnreachableReason
        {
            // Recomputes the reason on every read, so it tracks the current status and interface
            // data.
            get 
            {
                this.WorkOutWhyUnreachable();
                return this.unreachableReason;
            }
        }

        public string UnreachableReasonDetail
        {
            // The detail is recomputed only while it is empty, so a detail text set earlier is
            // returned unchanged.
            get
            {
                if (string.IsNullOrEmpty(this.unreachableReasonDetail))
                {
                    this.WorkOutWhyUnreachable();
                }

                return this.unreachableReasonDetail;
            }
        }

        /// <summary>
        /// Set only by CheckForWarnings.
        /// </summary>
        public DriveDiscoveryWarning Warning { get; private set; }

        private bool IsDriveUsingLinkLocalAddress
        {
            get
            {
                // IPAddress.Address keeps the first octet in the low byte on a little-endian host,
                // so this matches any 169.254.x.x address, the IPv4 link-local range.
                return (this.Address.NetIPAddress.Address & 0xffff) == 0xFEA9;
            }
        }

        /// <summary>
        /// Fills the reason and detail texts. The texts are emptied for a reachable drive and
        /// marked unknown when no PC interface is set. Otherwise they are chosen from whether the
        /// drive has a link-local address and the DHCP state of the PC adapter and of the drive.
        /// </summary>
        public void WorkOutWhyUnreachable()
        {
            if (!this.IsUnreachable)
            {
                this.unreachableReason = string.Empty;
                this.unreachableReasonDetail = string.Empty;
                return;
            }

            CommsAddress deviceAddress = this.CommsDiscoveredDrive.Address;
            NetworkInterfaceData adapterAddress = this.PcNetworkInterface;

            if (adapterAddress == null)
            {
                this.unreachableReason = "*Unknown interface*";
                this.unreachableReasonDetail = "Network interface device is on could not be established.";
                return;
            }

            // Computed before the branches but used only when neither the PC nor the drive uses
            // DHCP.
            bool sameSubnet = adapterAddress.IsOnSameSubnet(this.Address.NetIPAddress);

            // A link-local address is checked first and overrides all subnet checks. With DHCP on
            // the PC, it means the drive is still acquiring a DHCP address or has received none.
            // Without DHCP on the PC, it means the drive should not use DHCP or has an invalid
            // address.
            if (this.IsDriveUsingLinkLocalAddress)
            {
                if (adapterAddress.DhcpEnabled)
                {
                    if (!deviceAddress.DhcpAcquired)
                    {
                        this.unreachableReason = UnreachableDeviceStrings.AquiringDhcpAddress;
                        this.unreachableReasonDetail = this.unreachableReason;
                    }
                    else
                    {
                        this.unreachableReason = UnreachableDeviceStrings.NoDhcpAddress;
                        this.unreachableReasonDetail = UnreachableDeviceStrings.NoDhcpAddress;
                    }
                }
                else
                {
                    if (deviceAddress.DhcpEnabled)
                    {
                        this.unreachableReason = UnreachableDeviceStrings.ShouldNotUseDhcp;
                        this.unreachableReasonDetail = UnreachableDeviceStrings.ShouldNotUseDhcpEx;
                    }
                    else
                    {
                        this.unreachableReason = UnreachableDeviceStrings.InvalidIpAddress;
                        this.unreachableReasonDetail = UnreachableDeviceStrings.InvalidIpAddressLinkLocalEx;
                    }
                }
            }
            else
            {
                // For other addresses the texts are chosen by DHCP state. If the PC uses DHCP, a
                // static drive is on a different subnet, and a DHCP drive is either still
                // acquiring or on a different subnet. If only the drive uses DHCP, that mismatch
                // is reported.
                if (adapterAddress.DhcpEnabled)
                {
                    if (!deviceAddress.DhcpEnabled)
                    {
                        this.unreachableReason = UnreachableDeviceStrings.DifferentSubnetNoDhcp;
                        this.unreachableReasonDetail = UnreachableDeviceStrings.DifferentSubnetNoDhcpEx;
                    }
                    else
                    {
                        if (!deviceAddress.DhcpAcquired)
                        {
                            this.unreachableReason = UnreachableDeviceStrings.AquiringDhcpAddress;
                            this.unreachableReasonDetail = UnreachableDeviceStrings.AquiringDhcpAddress;
                        }
                        else
                        {
                            this.unreachableReason = UnreachableDeviceStrings.DifferentSubnetDhcp;
                            this.unreachableReasonDetail = UnreachableDeviceStrings.DifferentSubnetDhcpEx;
                        }
                    }
                }
                else
                {
                    if (deviceAddress.DhcpEnabled)
                    {
                        this.unreachableReason = UnreachableDeviceStrings.DeviceOnDhcpButNotPc;
                        this.unreachableReasonDetail = UnreachableDeviceStrings.DeviceOnDhcpButNotPcEx;
                    }
                    else
                    {
                        // Both ends are static here. A drive outside the PC adapter's subnet is
                        // reported as such; a drive inside it goes on to the check of the drive's
                        // own netmask.
                        if (!sameSubnet)
                        {
                            this.unreachableReason = UnreachableDeviceStrings.NotOnSameSubnet;
                            this.unreachableReasonDetail = UnreachableDeviceStrings.NotOnSameSubnetEx;
                        }
                        else
                        {
                            IPAddress deviceNetMask;
                            if (IPAddress.TryParse(deviceAddress.Netmask.Trim("()".ToCharArray()), out deviceNetMask))
                            {
                                bool sameSubnetForDevice = NetworkInterfaceData.IsOnSameSubnet(this.Address.NetIPAddress, deviceNetMask, adapterAddress.IpAddress);
                                if (!sameSubnetForDevice)
                                {
                                    this.unreachableReason = string.Format(UnreachableDeviceStrings.DeviceNetmaskTooTight, adapterAddress.Netmask, deviceNetMask);
                                    this.unreachableReasonDetail = UnreachableDeviceStrings.DeviceNetmaskTooTightEx;
                                    return;
                                }
                            }

                            // Also reached when the drive's netmask does not parse.
                            this.unreachableReason = UnreachableDeviceStrings.DeviceOnSameSubnetNotResponding;
                            this.unreachableReasonDetail = UnreachableDeviceStrings.DeviceOnSameSubnetNotRespondingEx;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Function to request an async status info update for the drive without the monitoring.
        /// </summary>
        public void OneShotUpdateStatus()
        {
            // Skipped while continuous once-monitoring is already active, since that monitor
            // supplies the status. Each call disposes any earlier comms user and creates a new one.
            if (!this.isMonitoring
                || !this.MonitoringOptions.HasFlag(DeviceMonitoringOptions.DeviceStatusOnceMonitoringEnabled))
            {
                // The status value is read once through a fresh comms user, and the reply is
                // handled in OnStatusCommsResponse.
                Log.Debug<CommsAddress>("Performing one-shot status update for device {0}", this.CommsDiscoveredDrive.Address);
                this.ReleaseStatusCommsUser();

                this.initialStatusUpdateCommsUser = new ASynchronousCommsUser();
                this.initialStatusUpdateCommsUser.Response += this.OnStatusCommsResponse;
                // The read is sent only if Go succeeds. Otherwise the comms user stays until the
                // next one-shot call or Dispose releases it.
                if (this.initialStatusUpdateCommsUser.Go(this.CommsDiscoveredDrive.Protocol) == T_STATUS.E_NO_ERROR)
                {
                    this.initialStatusUpdateCommsUser.Read(this.CommsDiscoveredDrive.Address, new ECMPReadRequest(DiscoveredAndMonitoredDrive.StatusMonitorMenu, DiscoveredAndMonitoredDrive.StatusMonitorParameter));
                }
            }
        }

        /// <summary>
        /// Disposes of objects used by this class.
        /// </summary>
        public void Dispose()
        {
            // Stopping monitoring first stops the timer, the comms user and the value monitor
            // before their handlers are detached.
            this.SetMonitoring(false);

            if (this.driveNameMonitorTimer != null)
            {
                this.driveNameMonitorTimer.Tick -= this.DriveNameMonitorTimerTick;
                this.driveNameMonitorTimer = null;
            }

            if (this.asynCommsUser != null)
            {
                // The name comms user is disposed but the field is not cleared.
                this.asynCommsUser.Response -= this.OnCommsResponse;
                this.asynCommsUser.Dispose();
            }

            this.ReleaseStatusCommsUser();
        }

        /// <summary>
        /// Unhooks and disposes the one-shot status comms user, if there is one, and clears the field.
        /// </summary>
        private void ReleaseStatusCommsUser()
        {
            if (this.initialStatusUpdateCommsUser == null)
            {
                return;
            }

            this.initialStatusUpdateCommsUser.Response -= this.OnStatusCommsResponse;
            this.initialStatusUpdateCommsUser.Dispose();
            this.initialStatusUpdateCommsUser = null;
        }

        private void CheckForWarnings()
        {
            // DhcpBeingAcquired applies only to a Reachable IP drive that has DHCP enabled and has
            // not yet acquired an address. Every call raises PropertyChanged for Warning, even if
            // the value did not change.
            if (this.DriveDiscoveredStatus == DriveDiscoveryStatus.Reachable
                && this.CommsDiscoveredDrive.Address.IsIPBased
                && this.CommsDiscoveredDrive.Address.DhcpEnabled == true
                && this.CommsDiscoveredDrive.Address.DhcpAcquired == false)
            {
                this.Warning = DriveDiscoveryWarning.DhcpBeingAcquired;
            }
            else
            {
                this.Warning = DriveDiscoveryWarning.None;
            }

            this.RaisePropertyChanged("Warning");
        }

        /// <summary>
        /// Called for an ECMPIdentifyResponse to update the <see cref="DriveName"/>.
        /// </summary>
        /// <param name="commsUser">
        /// The comms user.
        /// </param>
        /// <param name="responseData">
        /// The response data.
        /// </param>
        /// <param name="status">
        /// The status.
        /// </param>
        private void OnCommsResponse(ASynchronousCommsUser commsUser, object responseData, T_RESPONSE_STATUS status)
        {
            // Only identify replies are used, and the response status is ignored. The name is
            // replaced and NotifyUpdateDrive raised only when the title differs from the stored
            // name.
            if (responseData is ECMPIdentifyResponse)
            {
                string newName = ((ECMPIdentifyResponse)responseData).AttributeData;
                if (newName != this.CommsDiscoveredDrive.DriveName)
                {
                    this.CommsDiscoveredDrive.DriveName = ((ECMPIdentifyResponse)responseData).AttributeData;
                    if (this.NotifyUpdateDriveHandler != null)
                    {
                        this.NotifyUpdateDriveHandler(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Called for asynchronous information response to ask for the status
        /// only, to set the device status in the table.
        /// Should only be called when device status monitoring is NOT enabled.
        /// For example, on the On-Line Status Overview.
        /// </summary>
        /// <param name="commsUser">
        /// The comms user.
        /// </param>
        /// <param name="responseData">
        /// The response data.
        /// </param>
        /// <param name="status">
        /// The status.
        /// </param>
        private void OnStatusCommsResponse(ASynchronousCommsUser commsUser, object responseData, T_RESPONSE_STATUS status)
        {
            Log.Debug<T_RESPONSE_STATUS, string>("StatusCommsResponse. Status={0}, ResponeData={1}", status, responseData != null ? responseData.ToString() : "NULL");
            // Only a reply with exactly one value for the status menu and parameter, read OK, sets
            // the status; the raw unsigned value is cast to DeviceStatus. An E_NOT_CONNECTED
            // status gives NoComms. Any other reply leaves the status unchanged.
            if (responseData is ECMPReadResponse)
            {
                ECMPReadResponse response = responseData as ECMPReadResponse;
                if (response.ParameterValues.Count == 1
                    && response.Request.Parameters[0].Menu == DiscoveredAndMonitoredDrive.StatusMonitorMenu
                    && response.Request.Parameters[0].Parameter == DiscoveredAndMonitoredDrive.StatusMonitorParameter
                    && response.ParameterValues[0].OK)
                {
                    this.DeviceStatus = (DeviceStatus)response.ParameterValues[0].Value.UINTData;
                }
            }
            else if (status == T_RESPONSE_STATUS.E_NOT_CONNECTED)
            {
                this.DeviceStatus = DeviceStatus.DeviceStatus_NoComms;
            }

            // All done. Remove event handler
            this.initialStatusUpdateCommsUser.Response -= this.OnStatusCommsResponse;
            this.initialStatusUpdateCommsUser.Dispose();
            this.initialStatusUpdateCommsUser = null;
        }

        private void DriveNameMonitorTimerTick(object sender, EventArgs e)
        {
            // Go is retried on each tick until it succeeds. From then on, every tick (every three
            // seconds) sends a request for the title attribute, and the reply arrives in
            // OnCommsResponse.
            if (!this.asyncCommsStarted)
            {
                this.asyncCommsStarted = this.asynCommsUser.Go(this.CommsDiscoveredDrive.Protocol) == T_STATUS.E_NO_ERROR;
            }

            if (this.asyncCommsStarted)
            {
                ECMPIdentifyRequest request = new ECMPIdentifyRequest(new T_IDENTIFY_ATTRIBUTE[] { T_IDENTIFY_ATTRIBUTE.attTITLE });
                this.asynCommsUser.Identify(this.CommsDiscoveredDrive.Address, request);
            }
        }

        private void DeviceValueMonitorDeviceUpdated(ParameterIDAndValueAndDPs parameterChanged, DeviceStatusUpdateEventArg e)
        {
            // Loss of connection shows as NoComms. Otherwise the raw parameter value is cast to
            // DeviceStatus.
            if (!e.IsConnected)
            {
                this.DeviceStatus = DeviceStatus.DeviceStatus_NoComms;
                return;
            }

            this.DeviceStatus = (DeviceStatus)parameterChanged.Value.UINTData;
        }

        public static List<DiscoveredDrive> LoadDrivesFromXElements(XElement deviceNode)
        {
            // Rebuilds DiscoveredDrive objects from each DriveItem child, in document order. A
            // null node throws ArgumentNullException.
            List<DiscoveredDrive> drivesList = new List<DiscoveredDrive>();
            if (deviceNode == null)
            {
                throw new ArgumentNullException("deviceNode");
            }

            foreach (XElement element in deviceNode.Elements(DiscoveredAndMonitoredDriveElementName))
            {
                string address = (string)element.Attribute("Address");
                string protocol = (string)element.Attribute("Protocol");
                string baudRate = (string)element.Attribute("BaudRate");
                string driveName = (string)element.Element("DriveName");
                
                // Handle store upgrade from .NET 2 to .NET 4.0
                if (baudRate == null)
                {
                    baudRate = (string)element.Element("BaudRate");
                }
                
                string comPort = (string)element.Element("ComPort");

                // Only the exact text "ETHERNET" selects an IP address and the Ethernet protocol,
                // which ignore baud rate and COM port. Any other value is read as RTU. Then a
                // non-numeric address throws, a missing COM port converts to 0, and the baud rate
                // is parsed case-insensitively by enum name, for example "baud_19200".
                CommsAddress commsAddress = protocol == "ETHERNET"
                    ? CommsAddress.CreateIPAddressWithOption(address, IPAddressOptions.NO_IPADDRESSOPTION)
                    : CommsAddress.CreateRTUAddress(Convert.ToInt32(address));
                Protocol drivesProtocol = protocol == "ETHERNET"
                    ? Protocol.EthernetProtocol()
                    : Protocol.RTUProtocol(Convert.ToInt32(comPort), (BaudRate.T_BAUD_RATE)Enum.Parse(typeof(BaudRate.T_BAUD_RATE), baudRate, true));
                DiscoveredDrive drive = new DiscoveredDrive(drivesProtocol, commsAddress) { DriveName = driveName };
                drivesList.Add(drive);
            }

            return drivesList;
        }

        public static XElement SaveDrivesToXmlElement(DiscoveredDrive drive)
        {
            // Enum values are written as their names, for example Protocol "ETHERNET" and BaudRate
            // "BAUD_19200", which is the form LoadDrivesFromXElements compares and parses.
            // BaudRate is also written for Ethernet drives. DriveType is written but is not read
            // back by the loader.
            XElement node = new XElement(DiscoveredAndMonitoredDriveElementName);
            node.Add(new XAttribute("Protocol", drive.Protocol.Value));
            node.Add(new XAttribute("Address", drive.Address.PrimaryAddressAsString));
            node.Add(new XAttribute("BaudRate", drive.Protocol.BaudRate));
            node.Add(new XElement("DriveName", drive.DriveName));
            node.Add(new XElement("DriveType", drive.DriveType));    
            node.Add(new XElement("ComPort", drive.Protocol.ComPort));
            return node;
        }
    }
}
