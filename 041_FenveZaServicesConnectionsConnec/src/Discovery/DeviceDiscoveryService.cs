using System;
using System.Collections.Generic;
using FenveZa.Services.Devices.Connections.Discovery;
using NLog;

namespace FenveZa.Services.Connections.ConnectionManager.Discovery
{
    /// <summary>
    /// Implementation of IDeviceDiscoveryService.
    /// </summary>
    [System.Obsolete("This may be removed in the future. Use IDeviceDiscovery instead")]
    [System.ComponentModel.Composition.Export(typeof (IDeviceDiscoveryService))]
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public sealed class DeviceDiscoveryService : IDeviceDiscoveryService, IDisposable
    {
        private readonly CommsServer.NetworkExplorer _networkExplorer;
        private readonly List<DiscoveredNode> _discoveredNodes;
        private readonly static Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Constructor
        /// </summary>
        public DeviceDiscoveryService()
        {
            _networkExplorer = new CommsServer.NetworkExplorer();
            _discoveredNodes = new List<DiscoveredNode>();

            _networkExplorer.NodeDiscovered += OnNetworkExplorerNodeDiscovered;
            _networkExplorer.NodeDiscoveryComplete += OnNetworkExplorerNodeDiscoveryComplete;
            _networkExplorer.LookingForNode += OnNetworkExplorerLookingForNode;
        }

        /// <summary>
        /// Determines whether this <see cref="DeviceDiscoveryService"/> is running.
        /// </summary>
        /// <value><c>true</c> if running; otherwise, <c>false</c>.</value>
        public bool IsRunning
        {
            get
            {
                return _networkExplorer.Running;
            }
        }

        /// <summary>
        /// Gets the number of found nodes.
        /// </summary>
        public int NumberOfFoundNodes
        {
            get
            {
                return _networkExplorer.NumberOfNodes;
            }
        }

        /// <summary>
        /// Gets or sets the discovery settings.
        /// </summary>
        public DiscoveryServiceSettings Settings { get; set; }

        /// <summary>
        /// Gets the discovered nodes.
        /// </summary>
        public IEnumerable<DiscoveredNode> DiscoveredNodes
        {
            get { return _discoveredNodes; }
        }

        /// <summary>
        /// Goes the specified settings.
        /// </summary>
        /// <param name="settings">The settings.</param>
        public void Go(DiscoveryServiceSettings settings)
        {
            // On the first call the settings are just stored; on later calls any scan still
            // running is stopped before the new settings replace the old ones.
            if (Settings == null)
                Settings = settings;
            else
            {
                if (IsRunning)
                    Stop();
                Settings = settings;
            }

            Go();
        }

        /// <summary>
        /// Gos this instance.
        /// </summary>
        public void Go()
        {
            // A parameterless start with no settings yet falls back to a default settings object,
            // so CreateExplorerArguments never receives null from here.
            if (Settings == null)
                Settings = new DiscoveryServiceSettings();

            // Results from the previous scan are dropped before the new scan begins, so
            // DiscoveredNodes only ever holds nodes from the latest run.
            lock (_discoveredNodes)
            {
                _discoveredNodes.Clear();
            }
            Logger.Info("Starting network explorer");
            _networkExplorer.Go(DiscoveryHelpers.CreateExplorerArguments(Settings));
            // DiscoveryStarted is raised only after the explorer has been asked to start.
            if (DiscoveryStarted != null)
            {
                DiscoveryStarted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        public void Stop()
        {
            _networkExplorer.Stop();
        }

        /// <summary>
        /// Occurs when looking for a node on the network.
        /// </summary>
        public event EventHandler<LookingForNodeEventArgs> LookingForNode;

        /// <summary>
        /// Occurs when the network explorer has started.
        /// </summary>
        public event EventHandler DiscoveryStarted;

        /// <summary>
        /// Occurs when a node is detected on the network.
        /// </summary>
        public event EventHandler<NodeDiscoveredEventArgs> NodeDiscovered;

        /// <summary>
        /// Occurs when the network explorer has completed.
        /// </summary>
        public event EventHandler DiscoveryFinished;

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            _networkExplorer.Dispose();
        }

        /// <summary>
        /// The completion event is forwarded to subscribers with this service as the sender.
        /// </summary>
        private void OnNetworkExplorerNodeDiscoveryComplete(object sender)
        {
            Logger.Info("Discovery completed");
            if (DiscoveryFinished != null)
            {
                DiscoveryFinished(this, EventArgs.Empty);
            }
        }

        private void OnNetworkExplorerNodeDiscovered(object sender, CommsServer.NodeDiscoveredEventArgs args)
        {
            // The node is cast with "as", so a node that is not a CommsServer.DiscoveredDrive
            // reaches CreateFromCommsServerObject as null.
            var drive = DiscoveryHelpers.CreateFromCommsServerObject(args.Node as CommsServer.DiscoveredDrive);
            // This add takes no lock, unlike the Clear in Go, so adding and clearing are not
            // guarded against each other.
            _discoveredNodes.Add(drive);
            Logger.Info("Node found. Addr={0}, Type={1}, DerivID={2}", args.Node.Address.WholeAddressAsString, drive.DriveType, drive.Derivative);
            if (NodeDiscovered != null)
            {
                NodeDiscovered(this, new NodeDiscoveredEventArgs(drive));
            }
        }

        private void OnNetworkExplorerLookingForNode(object sender, CommsServer.LookingForNodeEventArgs args)
        {
            // The handler is copied into a local first so that an unsubscribe between the null
            // check and the call cannot cause a null invocation.
            var lookingForNode = LookingForNode;

            if (lookingForNode != null)
            {
                var address = ConnectionHelpers.CreateCommsAddressFromCommsServerObject(args.Address, args.Protocol.ComPort);

                // Any rate other than the three matched below is reported as 19200, including
                // rates that are not 19200.
                var baud = 19200;
                if (args.Protocol.BaudRate == CommsServer.BaudRate.T_BAUD_RATE.BAUD_115200)
                    baud = 115200;
                else if (args.Protocol.BaudRate == CommsServer.BaudRate.T_BAUD_RATE.BAUD_57600)
                    baud = 57600;
                else if (args.Protocol.BaudRate == CommsServer.BaudRate.T_BAUD_RATE.BAUD_38400)
                    baud = 38400;

                // The baud value passed on is the plain number, for example 57600, not the
                // explorer's enum value.
                lookingForNode(this, new LookingForNodeEventArgs(address.Protocol, address, args.Protocol.ComPort, baud));
            }
        }
    }
}
