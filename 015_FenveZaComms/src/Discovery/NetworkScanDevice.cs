using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows.Media;
using FenveZa.Comms.UI.Strings;
using FenveZa.Comms.UI.ViewModels;
using FenveZa.CommsServer;
using FenveZa.CommsServer.Utils;
using CommsAddress = FenveZa.Connection.CommsAddress;

namespace FenveZa.Comms.Discovery
{
    /// <summary>
    /// A device found by the network scan: the wrapper the scanner shows and selects, over the
    /// comms server's discovered node. Drives and option modules derive from it.
    /// </summary>
    public class NetworkScanDevice : SelectableItemViewModel, INetworkScanDevice
    {
        private string _deviceName;
        private string _statusText;
        private ImageSource _icon;
        private DiscoveryStatus _discoveredStatus;
        private string _unreachableReason;
        private string _unreachableReasonDetail;

        public NetworkScanDevice(DiscoveredNode node)
        {
            CommsDiscoveredNode = node;
        }

        public NetworkScanDevice(DiscoveredNode node, DiscoveryStatus status)
            : this(node)
        {
            _discoveredStatus = status;
            CheckForWarnings();
        }

        /// <summary>
        /// An unconfigured node has no node record, so a minimal one is built from its protocol
        /// and address; the device is unreachable.
        /// </summary>
        public NetworkScanDevice(DiscoveredUnconfiguredNode unreachableDevice)
            : this(new DiscoveredNode(unreachableDevice.Protocol, unreachableDevice.Address) { NameOnNetwork = unreachableDevice.Name ?? string.Empty },
                   DiscoveryStatus.Unreachable)
        {
            DeviceTypeName = unreachableDevice.TypeName;
        }

        public DiscoveredNode CommsDiscoveredNode { get; private set; }

        public virtual string DeviceName
        {
            get { return _deviceName ?? NameOnNetwork; }
            set
            {
                _deviceName = value;
                RaisePropertyChanged("DeviceName");
            }
        }

        public string NameOnNetwork => CommsDiscoveredNode.NameOnNetwork?.Trim() ?? string.Empty;

        public string DeviceTypeName { get; protected set; }

        public string VersionSummaryString { get; protected set; }

        /// <summary>
        /// The scanner's identify command for this device (set while it is listed).
        /// </summary>
        public System.Windows.Input.ICommand IdentifyCommand { get; set; }

        /// <summary>
        /// Set by the host to run its address editor for this device.
        /// </summary>
        public System.Windows.Input.ICommand ConfigureAddressCommand { get; set; }

        public string StatusText
        {
            get { return _statusText; }
            set
            {
                _statusText = value;
                RaisePropertyChanged("StatusText");
            }
        }

        public ImageSource Icon
        {
            get { return _icon; }
            set
            {
                _icon = value;
                RaisePropertyChanged("Icon");
            }
        }

        public CommsAddress Address => CommsDiscoveredNode.Address;

        /// <summary>
        /// The MAC address of an Ethernet device, or null when the scan did not report one.
        /// </summary>
        public PhysicalAddress MacAddress
        {
            get
            {
                var mac = Address?.MACAddress;
                if (string.IsNullOrEmpty(mac))
                    return null;
                return PhysicalAddress.Parse(mac.Replace(':', '-').ToUpperInvariant());
            }
        }

        /// <summary>
        /// The serial baud rate; devices that are not serial report 19200.
        /// </summary>
        public int BaudRate
        {
            get
            {
                var protocol = CommsDiscoveredNode.Protocol;
                if (protocol != null && protocol.Value == Protocol.T_PROTOCOL.RTU)
                    return CommsServer.BaudRate.ToInt(protocol.BaudRate);
                return 19200;
            }
        }

        /// <summary>
        /// True when the device itself is the node the PC reaches on the network (its address is
        /// the interface address the scan answered through).
        /// </summary>
        public virtual bool HasPcConnection
        {
            get
            {
                var node = CommsDiscoveredNode;
                if (node.Address == null || node.InterfaceAddress == null || !node.Address.IsIPBased)
                    return false;
                return Equals(node.Address.IpAddress, node.InterfaceAddress.IpAddress);
            }
        }

        public bool Ignore { get; set; }

        public NetworkInterfaceData PcNetworkInterface { get; internal set; }

        public bool IsUnreachable => DiscoveredStatus == DiscoveryStatus.Unreachable;

        public string UnreachableReason
        {
            get
            {
                WorkOutWhyUnreachable();
                return _unreachableReason;
            }
        }

        public string UnreachableReasonDetail
        {
            get
            {
                if (string.IsNullOrEmpty(_unreachableReasonDetail))
                    WorkOutWhyUnreachable();
                return _unreachableReasonDetail;
            }
        }

        /// <summary>
        /// Bootloader mode is told from the device name containing "boot".
        /// </summary>
        public bool InBootloader => (DeviceName ?? string.Empty).ToLowerInvariant().Contains("boot");

        public DeviceValidity Validity { get; set; }

        public DiscoveryWarning Warning { get; private set; }

        public DiscoveryStatus DiscoveredStatus
        {
            get { return _discoveredStatus; }
            set
            {
                _discoveredStatus = value;
                CheckForWarnings();
                RaisePropertyChanged("DiscoveredStatus");
            }
        }

        /// <summary>
        /// True for an IPv4 link-local address (169.254.x.x).
        /// </summary>
        public bool IsUsingLinkLocalAddress
        {
            get
            {
                if (Address == null || !Address.IsIPBased || Address.IpAddress == null)
                    return false;
                var bytes = Address.IpAddress.GetAddressBytes();
                return bytes.Length == 4 && bytes[0] == 169 && bytes[1] == 254;
            }
        }

        /// <summary>
        /// "COM3:1" for a serial device, the IP address for an Ethernet device, "-" otherwise.
        /// </summary>
        public string ConnectionAddress
        {
            get
            {
                var protocol = CommsDiscoveredNode.Protocol;
                switch (protocol?.Value)
                {
                    case Protocol.T_PROTOCOL.RTU:
                        return "COM" + protocol.ComPort + ":" + Address.PrimaryAddressAsString;
                    case Protocol.T_PROTOCOL.ETHERNET:
                        return Address.IpAddress?.ToString() ?? "-";
                }
                return "-";
            }
        }

        public bool IsScannerDiscovering { get; set; }

        public virtual ulong? SerialNumber => null;

        public virtual bool IsPaired => false;

        /// <summary>
        /// Asks the device to flash its display (an identify request with the attention field set).
        /// </summary>
        public void IdentifyFlash()
        {
            using (var explorer = new NetworkExplorer())
            {
                explorer.NodeIdentifyRequest(CommsDiscoveredNode.Protocol, Address);
            }
        }

        /// <summary>
        /// Called after the node's address has been read again: an unreachable IP device now on
        /// the PC interface's subnet counts as discovered.
        /// </summary>
        public void Refresh()
        {
            var pcNetworkInterface = PcNetworkInterface;
            if (Address != null && Address.IsIPBased && pcNetworkInterface != null &&
                pcNetworkInterface.IsOnSameSubnet(Address.IpAddress) && IsUnreachable)
            {
                _unreachableReason = string.Empty;
                _unreachableReasonDetail = string.Empty;
                DiscoveredStatus = DiscoveryStatus.Discovered;
            }
            RaisePropertyChanged("Address");
            RaisePropertyChanged("ConnectionAddress");
            RaisePropertyChanged("IsUnreachable");
        }

        public int CompareTo(object obj)
        {
            var other = obj as INetworkScanDevice;
            if (other == null)
                return 1;
            return CommsAddress.Compare(Address?.ToString(), other.Address?.ToString());
        }

        public override string ToString() => string.Format("{0} {1}", DeviceTypeName, Address);

        private void CheckForWarnings()
        {
            var address = Address;
            Warning = _discoveredStatus == DiscoveryStatus.Discovered && address != null && address.IsIPBased &&
                      address.DhcpEnabled && !address.DhcpAcquired
                ? DiscoveryWarning.DeviceAquiringDhcp
                : DiscoveryWarning.None;
            RaisePropertyChanged("Warning");
        }

        /// <summary>
        /// The reasons are <see cref="DiscoveredDevice"/>'s rules, worked out for this device's protocol, address, status
        /// and PC interface.
        /// </summary>
        private void WorkOutWhyUnreachable()
        {
            if (!IsUnreachable)
            {
                _unreachableReason = string.Empty;
                _unreachableReasonDetail = string.Empty;
                return;
            }

            var device = new DiscoveredDevice(new DiscoveredDrive(CommsDiscoveredNode.Protocol, Address), DiscoveredStatus)
            {
                PcNetworkInterface = PcNetworkInterface
            };
            _unreachableReason = device.UnreachableReason;
            _unreachableReasonDetail = device.UnreachableReasonDetail;
        }
    }
}
