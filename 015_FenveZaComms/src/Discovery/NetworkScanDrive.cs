using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using FenveZa.Comms.Helpers;
using FenveZa.CommsServer;

namespace FenveZa.Comms.Discovery
{
    /// <summary>
    /// A drive found by the network scan, with the option modules fitted to it and its slots.
    /// </summary>
    public class NetworkScanDrive : NetworkScanDevice, INetworkScanDrive
    {
        private INetworkScanSlotCollection _slots;

        public NetworkScanDrive(DiscoveredDrive drive)
            : base(drive)
        {
            Initialise();
        }

        public NetworkScanDrive(DiscoveredDrive drive, DiscoveryStatus status)
            : base(drive, status)
        {
            Initialise();
        }

        public NetworkScanDrive(DiscoveredUnconfiguredNode unreachableDrive)
            : base(unreachableDrive)
        {
            OptionModules = new ObservableCollection<INetworkScanOptionModule>();
        }

        public DiscoveredDrive CommsDiscoveredDrive => CommsDiscoveredNode as DiscoveredDrive;

        public DriveType DriveType => (DriveType)(CommsDiscoveredDrive?.DriveType ?? 0);

        /// <summary>
        /// The option module the scan reached the drive through (the drive's entry slot).
        /// </summary>
        public IOptionNode EntryOption =>
            CommsDiscoveredDrive?.OptionModules.FirstOrDefault(o => o.SlotID == CommsDiscoveredDrive.EntrySlotNumber);

        public ObservableCollection<INetworkScanOptionModule> OptionModules { get; private set; }

        public INetworkScanSlotCollection Slots => _slots ?? (_slots = new SlotCollection(this));

        /// <summary>
        /// The drive's internal slot ID (0 when it has none).
        /// </summary>
        public int InternalSlotId => CommsDiscoveredDrive == null ? 0 :
            DeviceDataHelper.GetInternalSlotId(CommsDiscoveredDrive.DriveType, CommsDiscoveredDrive.Derivative);

        /// <summary>
        /// Runs the host's address editor; false when there is none or it cannot run for this drive.
        /// </summary>
        public bool ConfigureAddress()
        {
            if (ConfigureAddressCommand == null || !ConfigureAddressCommand.CanExecute(this))
                return false;
            ConfigureAddressCommand.Execute(this);
            return true;
        }

        /// <summary>
        /// The serial number the drive reported; null when there is none (e.g. not connected).
        /// </summary>
        public override ulong? SerialNumber
        {
            get
            {
                ulong serial;
                return ulong.TryParse(CommsDiscoveredDrive?.SerialNumber, out serial) ? serial : null;
            }
        }

        public override bool IsPaired => CommsDiscoveredDrive?.IsPaired ?? false;

        private void Initialise()
        {
            var drive = CommsDiscoveredDrive;
            if (!string.IsNullOrWhiteSpace(drive.DriveName))
                DeviceName = drive.DriveName.Trim();
            DeviceTypeName = DeviceDataHelper.GetDriveTypeName(drive.DriveType, drive.Derivative);
            OptionModules = new ObservableCollection<INetworkScanOptionModule>(
                drive.OptionModules.OfType<DiscoveredOption>().Select(o => new NetworkScanOptionModule(o, DiscoveredStatus)));
        }
    }
}
