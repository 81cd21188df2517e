// Stand-in for Windows.Devices.Enumeration (WinRT): device information and pairing as the callers
// use them. With no Bluetooth adapter no device information is ever handed out.
namespace Windows.Devices.Enumeration
{
    using Windows.Foundation;

    public enum DevicePairingResultStatus
    {
        Paired = 0,
        NotReadyToPair = 1,
        NotPaired = 2,
        AlreadyPaired = 3,
        ConnectionRejected = 4,
        TooManyConnections = 5,
        HardwareFailure = 6,
        AuthenticationTimeout = 7,
        AuthenticationNotAllowed = 8,
        AuthenticationFailure = 9,
        NoSupportedProfiles = 10,
        ProtectionLevelCouldNotBeMet = 11,
        AccessDenied = 12,
        InvalidCeremonyData = 13,
        PairingCanceled = 14,
        OperationAlreadyInProgress = 15,
        RequiredHandlerNotRegistered = 16,
        RejectedByHandler = 17,
        RemoteDeviceHasAssociation = 18,
        Failed = 19,
    }

    public enum DeviceUnpairingResultStatus
    {
        Unpaired = 0,
        AlreadyUnpaired = 1,
        OperationAlreadyInProgress = 2,
        AccessDenied = 3,
        Failed = 4,
    }

    public sealed class DevicePairingResult
    {
        public DevicePairingResultStatus Status { get; internal set; }
    }

    public sealed class DeviceUnpairingResult
    {
        public DeviceUnpairingResultStatus Status { get; internal set; }
    }

    public sealed class DeviceInformation
    {
        private DeviceInformation()
        {
        }

        public string Name { get; private set; }

        public DeviceInformationPairing Pairing { get; private set; }
    }

    public sealed class DeviceInformationPairing
    {
        private DeviceInformationPairing()
        {
        }

        public bool IsPaired { get; private set; }

        public DeviceInformationCustomPairing Custom { get; private set; }

        /// <summary>
        /// Pairing always ends as Failed here; Windows would start pairing the device and report
        /// the real outcome.
        /// </summary>
        public IAsyncOperation<DevicePairingResult> PairAsync() => new CompletedOperation<DevicePairingResult>(new DevicePairingResult { Status = DevicePairingResultStatus.Failed });

        public IAsyncOperation<DeviceUnpairingResult> UnpairAsync() => new CompletedOperation<DeviceUnpairingResult>(new DeviceUnpairingResult { Status = DeviceUnpairingResultStatus.Failed });
    }

    /// <summary>
    /// Only two of the WinRT pairing kinds are defined; their values match the WinRT ones.
    /// </summary>
    [System.Flags]
    public enum DevicePairingKinds
    {
        ConfirmOnly = 1,
        ProvidePin = 4,
    }

    public sealed class DeviceInformationCustomPairing
    {
        private DeviceInformationCustomPairing()
        {
        }

        public event TypedEventHandler<DeviceInformationCustomPairing, DevicePairingRequestedEventArgs> PairingRequested;

        public IAsyncOperation<DevicePairingResult> PairAsync(DevicePairingKinds pairingKindsSupported) => new CompletedOperation<DevicePairingResult>(new DevicePairingResult { Status = DevicePairingResultStatus.Failed });
    }

    public sealed class DevicePairingRequestedEventArgs
    {
        private DevicePairingRequestedEventArgs()
        {
        }

        public DeviceInformation DeviceInformation { get; private set; }

        public DevicePairingKinds PairingKind { get; private set; }

        /// <summary>
        /// Both Accept overloads do nothing here; in WinRT they accept the pending pairing request,
        /// with the pin where one is given.
        /// </summary>
        public void Accept()
        {
        }

        public void Accept(string pin)
        {
        }
    }
}
