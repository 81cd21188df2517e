namespace FenveZa.Services.Discovery.DeviceDiscoveryService
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Threading;

    using FenveZa.Comms.Discovery;
    using FenveZa.CommsServer;
    using FenveZa.CommsServer.EventArguments;
    using FenveZa.CommsServer.Utils;
    using CommsAddress = FenveZa.Connection.CommsAddress;
    using ScanDiscoveryOptions = FenveZa.Comms.Discovery.DiscoveryOptions;
    using ScanMonitoringOptions = FenveZa.Comms.Discovery.DeviceMonitoringOptions;

    /// <summary>
    /// The network scanner's discovery service (<see cref="DiscoveryManager.DiscoveryService"/>): hands each
    /// scan to <see cref="IDeviceDiscovery"/> and keeps its drives as network scan devices. Events are raised
    /// on the thread that started the scan when it has a synchronisation context.
    /// </summary>
    [Export(typeof(IDiscoveryService))]
    public class NetworkScanDiscoveryService : IDiscoveryService
    {
        private readonly IDeviceDiscovery _discovery;
        private SynchronizationContext _context;
        private ScanDiscoveryOptions _options;

        [ImportingConstructor]
        public NetworkScanDiscoveryService(IDeviceDiscovery discovery)
        {
            _discovery = discovery;
            _discovery.NodeDiscovered += (s, e) => Raise(() => OnNodeDiscovered(e));
            _discovery.DiscoveryCompleted += (s, e) => Raise(OnCompleted);
            _discovery.DiscoveryStarted += (s, e) => Raise(() => Started?.Invoke(this, EventArgs.Empty));
            _discovery.LookingForNode += (address, protocol) =>
                Raise(() => LookingForNode?.Invoke(this, new LookingForNodeEventArgs(protocol, address)));
            _discovery.LookingOnNetwork += nic =>
                Raise(() => LookingOnNetwork?.Invoke(this, new LookingOnNetworkEventArgs(nic)));
        }

        public ObservableCollection<INetworkScanDevice> NetworkDevices { get; } = new ObservableCollection<INetworkScanDevice>();

        public ObservableCollection<INetworkScanDevice> UnreachableDevices { get; } = new ObservableCollection<INetworkScanDevice>();

        public DiscoverySettings Settings => _discovery.Settings;

        public DiscoverySettings DefaultSettings => _discovery.DefaultSettings ?? DiscoverySettings.Default;

        /// <summary>
        /// Kept for the host; nothing in the engine reads a filter file.
        /// </summary>
        public string DiscoveryFilterFile { get; set; }

        public NetworkScanDeviceSort Sort { get; set; }

        public bool IsRunning => _discovery.IsDiscoveryRunning;

        public bool IsStopping => _discovery.IsDiscoveryStopping;

        public bool WasCancelled => _discovery.WasDiscoveryCancelled;

        public event EventHandler Completed;

        public event EventHandler<DeviceDiscoveredEventArgs> DeviceDiscovered;

        public event EventHandler Started;

        public event NetworkExplorer.LookingForNodeHandler LookingForNode;

        public event EventHandler<LookingOnNetworkEventArgs> LookingOnNetwork;

        // IDeviceDiscovery reports no protocol changes, so this is never raised.
#pragma warning disable CS0067
        public event EventHandler<DiscoveryProtocolChangedEventArgs> DiscoveryProtocolChanged;
#pragma warning restore CS0067

        /// <summary>
        /// The network scan devices name drives and options through this provider (the fallback one while it is null).
        /// </summary>
        public void SetDeviceDataProvider(IDeviceDataProvider provider)
        {
            FenveZa.Comms.Helpers.DeviceDataHelper.SetProvider(provider);
        }

        public bool Start(DiscoverySettings settings, ScanDiscoveryOptions options, ScanMonitoringOptions monitorOptions = ScanMonitoringOptions.NoMonitor)
        {
            _context = SynchronizationContext.Current;
            _options = options;
            // UseLastResults keeps the devices found before; otherwise each scan starts with empty lists.
            bool keepLast = (options & (ScanDiscoveryOptions.UseLastResults | ScanDiscoveryOptions.KeepLastDevicesEvenIfNotFound)) != 0;
            if (!keepLast)
            {
                NetworkDevices.Clear();
                UnreachableDevices.Clear();
            }

            return _discovery.StartDiscovery(
                settings,
                keepLast ? FenveZa.Services.Discovery.DiscoveryOptions.UseLastResults | FenveZa.Services.Discovery.DiscoveryOptions.KeepLastDevicesEvenIfNotFound : FenveZa.Services.Discovery.DiscoveryOptions.Default,
                (FenveZa.Services.Discovery.DeviceMonitoringOptions)(int)monitorOptions);
        }

        public void Cancel()
        {
            _discovery.CancelDiscovery();
        }

        public void Clear()
        {
            _discovery.Clear();
            NetworkDevices.Clear();
            UnreachableDevices.Clear();
        }

        public void DeviceIdentify(INetworkScanDevice device)
        {
            device.IdentifyFlash();
        }

        /// <summary>
        /// The address is an IP address in its text form, e.g. "(192.168.1.100)".
        /// </summary>
        public void DeviceIdentify(string address, NetworkInterfaceData networkInterface)
        {
            using (var explorer = new NetworkExplorer())
            {
                explorer.NodeIdentifyRequest(CommsAddress.Parse(address).NetIPAddress, networkInterface?.Interface?.GetPhysicalAddress());
            }
        }

        public void DeviceIdentify(CommsAddress address, NetworkInterfaceData networkInterface, int baudrate = 0)
        {
            var protocol = address.IsIPAddress
                ? Protocol.EthernetProtocol()
                : Protocol.RTUProtocol(address.ComPort, baudrate == 0 ? Protocol.DefaultRTUProtocol().BaudRate : BaudRate.Convert(baudrate));
            using (var explorer = new NetworkExplorer())
            {
                explorer.NodeIdentifyRequest(protocol, address);
            }
        }

        /// <summary>
        /// Identifies the one device at the address; null when it does not answer. With updateDiscoveryResults it
        /// takes the place of the device listed at that address.
        /// </summary>
        public INetworkScanDevice DiscoverDevice(CommsAddress address, bool updateDiscoveryResults = false)
        {
            DiscoveredNode node;
            using (var explorer = new NetworkExplorer())
            {
                node = explorer.DiscoverNode(address.IsIPAddress ? Protocol.EthernetProtocol() : Protocol.DefaultRTUProtocol(), address);
            }

            if (node == null)
            {
                return null;
            }

            INetworkScanDevice device = node is DiscoveredDrive drive
                ? new NetworkScanDrive(drive, DiscoveryStatus.Discovered)
                : new NetworkScanDevice(node, DiscoveryStatus.Discovered);
            if (updateDiscoveryResults)
            {
                Replace(device);
            }
            return device;
        }

        private void OnNodeDiscovered(DiscoveredNodeEventArgs e)
        {
            IDiscoveredAndMonitoredDrive node = e.Node;
            if (node?.CommsDiscoveredDrive == null)
            {
                return;
            }

            var device = ScanDrive(node, node.IsUnreachable ? DiscoveryStatus.Unreachable : DiscoveryStatus.Discovered);
            var args = new DeviceDiscoveredEventArgs(device, e.NewlyDiscovered);
            DeviceDiscovered?.Invoke(this, args);

            // Discarded devices are dropped; unsupported ones only when the options do not ask for them.
            if (args.Validity == DeviceValidity.Discard ||
                (args.Validity == DeviceValidity.Unsupported && (_options & ScanDiscoveryOptions.IncludeUnsupportedDevices) == 0))
            {
                return;
            }

            if (device.IsUnreachable)
            {
                if ((_options & ScanDiscoveryOptions.IgnoreUnreachableDevices) == 0)
                {
                    UnreachableDevices.Add(device);
                }
                return;
            }

            Replace(device);
        }

        /// <summary>
        /// The engine's drive as a network scan drive with the status, and the PC interface it was found on.
        /// </summary>
        private static NetworkScanDrive ScanDrive(IDiscoveredAndMonitoredDrive node, DiscoveryStatus status) =>
            new NetworkScanDrive(node.CommsDiscoveredDrive, status)
            {
                PcNetworkInterface = node.PcNetworkInterface
            };

        private void Replace(INetworkScanDevice device)
        {
            var known = NetworkDevices.FirstOrDefault(d => d.Address.Equals(device.Address));
            if (known != null)
            {
                NetworkDevices.Remove(known);
            }
            NetworkDevices.Add(device);
        }

        private void OnCompleted()
        {
            // The nodes the engine saw but could not talk to are the scanner's unreachable devices.
            if ((_options & ScanDiscoveryOptions.IgnoreUnreachableDevices) == 0)
            {
                foreach (var node in _discovery.DiscoveredUnconfiguredNodes.Where(n => !UnreachableDevices.Any(d => d.Address.Equals(n.Address))))
                {
                    UnreachableDevices.Add(ScanDrive(node, DiscoveryStatus.Unreachable));
                }
            }

            Completed?.Invoke(this, EventArgs.Empty);
        }

        private void Raise(Action action)
        {
            if (_context != null && _context != SynchronizationContext.Current)
            {
                _context.Post(_ => action(), null);
            }
            else
            {
                action();
            }
        }
    }
}
