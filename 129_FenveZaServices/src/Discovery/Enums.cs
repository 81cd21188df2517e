namespace FenveZa.Services.Discovery
{

    /// <summary>
    /// The available Discovery Options
    /// </summary>
    [System.Flags]
    public enum DiscoveryOptions
    {
        /// <summary>
        /// Runs a full Discovery
        /// </summary>
        Default = 0,
        /// <summary>
        /// Does not run a full discovery - just Refreshing the Last known discovery devices.
        /// </summary>
        UseLastResults = 1,

        /// <summary>
        /// Information only if UseLastResults set.
        /// </summary>
        KeepLastDevicesEvenIfNotFound = 2,

        /// <summary>Names used by the discovery service for the same flags.</summary>
        Append = UseLastResults,
        RetainUndiscovered = KeepLastDevicesEvenIfNotFound,

    }


    /// <summary>
    /// Available discovery monitoring options
    /// </summary>
    [System.Flags]
    public enum DeviceMonitoringOptions
    {
        /// <summary>
        /// Does not monitor the device.
        /// </summary>
        NoMonitor = 0,
        /// <summary>
        /// Monitor the presence of the device
        /// </summary>
        MonitorDevicePresence = 1,
        /// <summary>
        /// Monitors the device name
        /// </summary>
        MonitorDeviceName = 2 + MonitorDevicePresence,
        /// <summary>
        /// Monitors the device status
        /// </summary>
        MonitorDeviceStatus = 4 + MonitorDevicePresence,
        /// <summary>
        /// Fetch the device status at the start of monitoring.
        /// </summary>
        InitialReadStatus = 8,
        /// <summary>
        /// Mask to monitor the device Presence, Name and Status.
        /// </summary>
        MonitorAll = MonitorDevicePresence | MonitorDeviceName | MonitorDeviceStatus,

        /// <summary>Names used by the discovery service.</summary>
        Disabled = NoMonitor,
        DriveNameMonitoringEnabled = MonitorDeviceName,
        DeviceStatusMonitoringEnabled = MonitorDeviceStatus,
        DeviceStatusOneShotEnabled = InitialReadStatus,
        /// <summary>Monitors the device status until it is first read, then stops.</summary>
        DeviceStatusOnceMonitoringEnabled = 16 + MonitorDevicePresence,
        /// <summary>Reads the status words once when a drive is discovered.</summary>
        OneShotStatusWordsUpdate = 32
    }

    /// <summary>
    /// A drive discovery warning discovered during the discovery service task.
    /// </summary>
    public enum DriveDiscoveryWarning
    {
        /// <summary>
        /// No warning
        /// </summary>
        None,

        /// <summary>
        /// The device was found while still waiting to get an address from DHCP.
        /// </summary>
        DeviceAquiringDhcp,
        DhcpBeingAcquired = DeviceAquiringDhcp
    }

    /// <summary>
    /// The Status of a discovered drive.
    /// </summary>
    public enum DriveDiscoveryStatus
    {
        /// <summary>
        /// Manually added device
        /// </summary>
        ManuallyAdded,
        /// <summary>
        /// Favourite devices
        /// </summary>
        Favourite,
        /// <summary>
        /// A device discovered by a full discovery.
        /// </summary>
        Discovered,
        /// <summary>
        /// Undefined status - shouldn't occur
        /// </summary>
        Undefined,
        /// <summary>
        /// An indication that the device is unconfigured. Unconfigured devices can only be found during ethernet discovery.
        /// </summary>
        Unconfigured,
        /// <summary>
        /// Same as Discovered: found by a full discovery.
        /// </summary>
        StandardDiscovery = Discovered,
        /// <summary>
        /// Kept from a previous discovery, waiting to be found again by this run.
        /// </summary>
        AutoDiscoverResume = 10,
        /// <summary>
        /// The device answers.
        /// </summary>
        Reachable = 11,
        /// <summary>
        /// The device does not answer.
        /// </summary>
        Unreachable = 12,
        /// <summary>
        /// Devices were found by the discovery run.
        /// </summary>
        DevicesFound = 13,
        // The name the drive import list (FenveZa.Virgo.Project.Drives) uses for a drive the discovery found.
        Active = Discovered,
        /// <summary>
        /// A drive the user took off the favourites in the device discovery view (FenveZa.Comms.UI).
        /// </summary>
        Ignore = 20,
        /// <summary>
        /// The PC has not tested its connection to the drive yet; the drive can still be identified (FenveZa.Comms.UI).
        /// </summary>
        HostNotTestedOn = 21
    }

    /// <summary>
    /// The discovered device type
    /// </summary>
    public enum DriveType
    {
        /// <summary>
        /// Drive families that discovery can tell apart.
        /// </summary>
        GT8,

        Olympian,
        // The name the drive import list (FenveZa.Virgo.Project.Drives) uses: the Unidrive M drives are the GT8 family.
        Unidrive_M = GT8
    }

    /// <summary>
    /// The Drive Monitoring Status. Duplicates the members of <see cref="FenveZa.Devices.DriveStatus"/>
    /// </summary>
    public enum DeviceStatus
    {
        /// <summary>
        /// Negative values are states set by the monitor rather than read from the drive.
        /// </summary>
        Unsupported = -3,
        NotMonitored = -2,
        NoComms = -1,
        Inhibited = 0,
        Ready,
        Stop,
        Scan,
        Run,
        SupplyLoss,
        Deceleration,
        DcInjection,
        Position,
        Trip,
        Active,
        Off,
        Hand,
        Auto,
        Heat,
        UnderVoltage,          // Added for Swift, SK gives this error

        /// <summary>
        /// Names used by the discovery service; Unknown is the state before the first read.
        /// </summary>
        DeviceStatus_Unknown = -4,
        DeviceStatus_Unsupported = Unsupported,
        DeviceStatus_NoComms = NoComms,
        DeviceStatus_Inhibited = Inhibited,
        DeviceStatus_Ready = Ready,
        DeviceStatus_Stop = Stop,
        DeviceStatus_Scan = Scan,
        DeviceStatus_Run = Run,
        DeviceStatus_SupplyLoss = SupplyLoss,
        DeviceStatus_Deceleration = Deceleration,
        DeviceStatus_DcInjection = DcInjection,
        DeviceStatus_Position = Position,
        DeviceStatus_Tripped = Trip,
        DeviceStatus_Active = Active,
        DeviceStatus_Off = Off,
        DeviceStatus_Hand = Hand,
        DeviceStatus_Auto = Auto,
        DeviceStatus_Heat = Heat,
        DeviceStatus_UnderVoltage = UnderVoltage,
        // The name the drive import list (FenveZa.Virgo.Project.Drives) uses for a drive that does not answer.
        Offline = NoComms,
        /// <summary>
        /// Limited states the device discovery view (FenveZa.Comms.UI) shows no details for: drive in boot-loader mode, drive in auto-configuration mode.
        /// </summary>
        BootLoader = -5,
        AutoConfig = -6
    }

    /// <summary>
    /// Discovery states shown in place of a drive status; below every <see cref="DeviceStatus"/> value.
    /// </summary>
    public enum DiscoveredStatusCode
    {
        NotConfigured = -10,
        DerivativeNotContainedInOEM = -11
    }

    /// <summary>
    /// UpdateOnly only sends the request. UpdateAndWait also waits for the drive to reinitialise.
    /// UpdateAndCheck also checks the drive afterwards.
    /// </summary>
    public enum AddressUpdateOptions
    {
        UpdateOnly = 0,
        UpdateAndWait = UpdateOnly + 1,
        UpdateAndCheck = UpdateOnly + 2,
        DontChangePcIpAddress = UpdateOnly + 3,
        DontRestorePcIpAddress = UpdateOnly + 4
    }

    public enum AddressUpdateStatus
    {
        Idle = 0,
        Updating = Idle + 1,
        Waiting = Idle + 2,
        Checking = Idle + 3,
        Starting = Updating,
        WaitingForReinit = Waiting,
        WaitingForReinitAndResponse = Checking
    }

    public enum AddressUpdateResult
    {
        Ok = 0,
        RequestFailed = 1,
        TimedOut = 2,
        Success = Ok,
        FailedTimeout = TimedOut
    }
}
