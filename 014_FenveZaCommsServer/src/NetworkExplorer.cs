/*
 * Discovers drives and other devices over Ethernet, serial RTU, Bluetooth LE and custom protocols,
 * and reports them through events posted to the creating thread's synchronization context. Go
 * clears the result collections and starts a BackgroundWorker whose WorkerDoWork runs each
 * selected protocol scan in a fixed order, passing identified nodes to NewNodeDiscovered, which
 * records them via AddNode and posts NodeDiscovered. All scans share one static BlockingCommsUser,
 * created on a dedicated STA message-loop thread by the first constructor call, so each scan stops
 * and restarts it with its own protocol. _runCommanded is polled as the cancellation flag; when
 * the worker ends, drives sharing a serial are pruned and NodeDiscoveryComplete is posted if the
 * run ended normally or through Stop. Separate public helpers identify one node on demand or flash
 * a drive's keypads in the background.
 */
using FenveZa.CommsServer.EventArguments;
using FenveZa.CommsServer.Internal;
using FenveZa.CommsServer.Utils;
using FenveZa.Connection;
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Windows.Devices.Bluetooth.Advertisement;
using Windows.Foundation;
using Windows.Storage.Streams;


namespace FenveZa.CommsServer
{
    /// <summary>
    /// This class drives the discovery of all networked devices
    /// </summary>
    public class NetworkExplorer : IDisposable
    {
        /// <summary>
        /// Option type numbers matched by IsEthernetNode; an option module whose type equals any of
        /// these four values has its network settings read from the option itself through
        /// GetEthernetParameters.
        /// </summary>
        const int TargetIdFFEthernet = 430;       //! Menu 15 type number for ethernet node
        const int TargetIdMCi210 = 310;           //! Menu 15 type number for a MCi210
        const int TargetIdSiEthernet = 433;       //! Menu 15 type number for ethernet node
        const int TargetIdFFEthernetRR = 437;     //! Menu 15 type number for ethernet node

        /// <summary>
        /// Unconfigured nodes whose Name equals this exact string are skipped during the Ethernet
        /// scan, so they are neither identified nor kept in _unconfiguredNodes.
        /// </summary>
        private const string SMEthernetName = "SM-Ethernet";
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Captured in the constructor; NodeDiscovered, LookingForNode, LookingOnNetwork and
        /// NodeDiscoveryComplete are all posted through it, so their handlers run on the creating
        /// thread's context when one existed, or through a default context, whose Post queues work
        /// to the thread pool.
        /// </summary>
        private readonly SynchronizationContext _context;

        /// <summary>
        /// Fires when a node is discovered
        /// </summary>
        public event NodeDiscoveredHandler NodeDiscovered;

        /// <summary>
        /// Fires when the discovery framework is attempting to identify a specific attached node.
        /// </summary>
        public event LookingForNodeHandler LookingForNode;

        /// <summary>
        /// Invoked when network explorer is finished.
        /// </summary>
        public event NodeDiscoveryCompleteHandler NodeDiscoveryComplete;

        /// <summary>
        /// Fires when the discovery framework is looking at a network
        /// </summary>
        public event LookingOnNetworkHandler LookingOnNetwork;

        /// <summary>
        /// Unlike the other events this one is raised synchronously on the worker thread, just
        /// before each protocol scan starts, without going through _context.
        /// </summary>
        public event EventHandler<DiscoveryProtocolChangedEventArgs> DiscoveryProtocolChanged;

        /// <summary>
        /// Replaced on every Go; it is never null afterwards because Go substitutes a default
        /// instance when passed null.
        /// </summary>
        private NetworkExplorerArguments _arguments = new NetworkExplorerArguments();

        /// <summary>
        /// Every node stored during a run, including drives marked as duplicates until
        /// FindAndDeleteDuplicates removes them at the end. Its lock also guards _drivesBySerial,
        /// which AddNode and Go only touch inside lock (_drives).
        /// </summary>
        private readonly List<DiscoveredNode> _drives = new List<DiscoveredNode>();

        /// <summary>
        /// Drives grouped by serial number: the first drive with a serial becomes the head of a
        /// one-element list, and later drives judged to have the same serial are marked IsDuplicate
        /// and appended. BLE serials are matched on their last ten characters, other serials on the
        /// whole string.
        /// </summary>
        private readonly Dictionary<string, List<DiscoveredDrive>> _drivesBySerial = new Dictionary<string, List<DiscoveredDrive>>();

        /// <summary>
        /// Ethernet unconfigured nodes that were off the adapter's subnet or could not be
        /// identified as a drive or CANopen device; the list object is also its own lock for
        /// DiscoveredUnconfiguredNodes.
        /// </summary>
        private readonly List<DiscoveredUnconfiguredNode> _unconfiguredNodes = new List<DiscoveredUnconfiguredNode>();

        /// <summary>
        /// Run flag: set by Go, cleared by Stop, StopSync and OnWorkerCompleted. Scan loops and the
        /// event helpers check it, so clearing it ends the run at the next check and stops further
        /// reporting.
        /// </summary>
        private bool _runCommanded;
        /// <summary>
        /// Records that Stop, rather than StopSync, ended the run, so OnWorkerCompleted still posts
        /// NodeDiscoveryComplete even though _runCommanded is already false.
        /// </summary>
        private bool _stopAsyncCommanded;
        /// <summary>
        /// True while WorkerDoWork is executing; StopSync spins on it before tearing down the
        /// worker.
        /// </summary>
        private bool _isRunning;
        private BackgroundWorker _worker;

        /// <summary>
        /// Shared by every NetworkExplorer and created on _messageLoopThread. Each scan calls
        /// Stop(true) and then Go with its own protocol, so one protocol is active on it at a time.
        /// </summary>
        private static BlockingCommsUser _commsUser;
        /// <summary>
        /// Background STA thread running a Windows Forms message loop; started once per process by
        /// the first constructor and reused by all later instances.
        /// </summary>
        private static Thread _messageLoopThread;

        /// <summary>
        /// Exact number of characters the text after the last hyphen of a BLE name must have, and
        /// parse as ulong, for SplitNameAndSerial to accept it as a serial.
        /// </summary>
        private const int BLUETOOTHLE_SERIAL_LENGTH = 10;
        /// <summary>
        /// Product family and derivative values compared against ECMPIdentifyResponse.ProductType
        /// and DriveDerivative in FlashKeypadBacklightAsync and IsC300PM.
        /// </summary>
        private const int Gt8ProductFamily = 0;
        private const int OlympianProductFamily = 1;
        private const int HeliumProductFamily = 2;
        private const int ORProductFamily = 3;
        private const int UnidriveM400Derivative = 6;
        /// <summary>
        /// Menu and parameter read to learn which keypads are fitted; in the value read, bit 0
        /// marks a local keypad and bit 1 a remote one, as FlashKeypadBacklightAsync tests them.
        /// </summary>
        private const int KeypadsFittedMenu = 98;
        private const int KeypadsFittedParam = 43;
        /// <summary>
        /// Length in seconds of the advertisement listening window in ExploreBLE, unless the run is
        /// stopped sooner.
        /// </summary>
        private const int BluetoothLEScanTime = 10;
        /// <summary>
        /// OptionID a keypad's identify response must report for it to be handled by the single
        /// write rather than the on/off flashing loop.
        /// </summary>
        private const int AdvancedKeypadOptId = 998;

        /// <summary>
        /// The Number Of nodes discovered
        /// </summary>
        public int NumberOfNodes
        {
            get
            {
                // Count is taken under the _drives lock; before FindAndDeleteDuplicates has run it
                // includes drives marked as duplicates.
                int numberOfNodes = 0;

                lock (_drives)
                {
                    numberOfNodes = _drives.Count;
                }

                return numberOfNodes;
            }
        }

        /// <summary>
        /// Returns a copy of the list of nodes currently in the collection.
        /// </summary>
        public List<DiscoveredNode> DiscoveredNodes
        {
            get
            {
                // Returns a new list each time, so later discoveries or pruning do not change a
                // list already handed out; the node objects themselves are shared with the
                // collection.
                List<DiscoveredNode> locNodes = new List<DiscoveredNode>();

                lock (_drives)
                {
                    locNodes.AddRange(_drives);
                }
                return locNodes;
            }
        }

        public List<DiscoveredUnconfiguredNode> DiscoveredUnconfiguredNodes
        {
            get
            {
                // Snapshot copied under the unconfigured list's own lock, separate from the
                // _drives lock.
                List<DiscoveredUnconfiguredNode> locNodes = new List<DiscoveredUnconfiguredNode>();

                lock (_unconfiguredNodes)
                {
                    locNodes.AddRange(_unconfiguredNodes);
                }
                return locNodes;
            }
        }

        private void AddNode(DiscoveredNode Node)
        {
            // Appends the node to _drives and, for drives with a non-blank serial, files it in
            // _drivesBySerial, marking it IsDuplicate when its serial is already known. BLE drives
            // with no serial are dropped if a node with the same address is already stored;
            // non-drive nodes are only appended. Everything runs under the _drives lock, so
            // callbacks from the BLE watcher and the scan thread do not interleave here.
            lock (_drives)
            {
                var drive = Node as DiscoveredDrive;

                // Are we discovering a BLE Drive?
                if (drive?.Address.IsBluetoothAddress == true)
                {
                    // If the Drive has no SerialNumber, then we could have a duplicate 'adverts only' device and a 'paired' device (which would have a serial).
                    if (string.IsNullOrWhiteSpace(drive.SerialNumber))
                    {
                        // Only the address part is compared, so the slot-0 clone stored for an
                        // advert matches an earlier advert or an earlier connected entry for the
                        // same device, whatever its serial.
                        if (_drives.Any(d => d.Address.Address == drive.Address.Address))
                        {
                            Logger.Warn($"Duplicate BLE node found with no serial ({drive.Address.WholeAddressAsString}). This will be ignored.");
                            return;
                        }
                    }
                }

                _drives.Add(Node);
                Logger.Info($"Node added to Discovered Nodes collection: {Node.Address.WholeAddressAsString}");

                // Non-drive nodes, such as CANopen devices, are never grouped by serial and so
                // never pruned as duplicates.
                if (drive == null)
                {
                    return;
                }

                // Drives with a blank serial stay in _drives but are never indexed, so they can
                // never be marked as duplicates of each other.
                if (!string.IsNullOrWhiteSpace(drive.SerialNumber))
                {
                    if (Node.Address.IsBluetoothAddress)
                    {
                        // as this is BLE, try and see if the Shortened parsed serial number is already in the collection - drive.SerialNumber is returned in full, without the '-'.
                        if (_drivesBySerial.Count > 0)
                        {
                            // Each existing key is compared on its last ten characters. Example:
                            // an existing key 0012345678901 trims to 2345678901, and a new serial
                            // 2345678901 trims to the same value, so the new drive is appended to
                            // that key's list as a duplicate.
                            foreach (var kvp in _drivesBySerial)
                            {
                                bool trimed = TrimSerial(kvp.Key, out var trimmedSerial);
                                // If the new serial does not trim to a numeric ten-character value
                                // it is filed under its full text at once; because this check sits
                                // inside the loop, that happens on the first key without comparing
                                // any others.
                                if (!TrimSerial(drive.SerialNumber, out var shortSerial))
                                {
                                    AddNodeToDrivesBySerial(drive);
                                    return;
                                }
                                // A key that failed to trim never matches here, whatever its raw
                                // text.
                                if (trimed && trimmedSerial == shortSerial)
                                {
                                    // The serial has already been added, so add it to the list - ie - its a duplicate.
                                    var nodeList = kvp.Value;
                                    drive.IsDuplicate = true;
                                    nodeList.Add(drive);
                                    return;
                                }

                            }
                            // At this point, we have checked all entries in the 'Drives By Serial' and this is a new (full) serial entry.
                            AddNodeToDrivesBySerial(drive);
                        }
                        else
                        {
                            // Add the first instance of the serial to the list.
                            AddNodeToDrivesBySerial(drive);
                        }
                        // BLE drives never reach the exact-key lookup below, even when no trimmed
                        // match was found.
                        return;
                    }

                    // Not a BLE device, so just deal with the serial as normal.
                    if (_drivesBySerial.TryGetValue(drive.SerialNumber, out var nodes))
                    {
                        // An exact, untrimmed serial match makes this a duplicate of the list
                        // head; the head itself keeps IsDuplicate unchanged.
                        drive.IsDuplicate = true;
                        nodes.Add(drive);
                        return;
                    }

                    // Its not previously in the list so just add it.
                    AddNodeToDrivesBySerial(drive);
                }
            }
        }

        /// <summary>
        /// AddNodeToDrivesBySerial - Correctly adds a node to the drivesBySerial collection.
        /// </summary>
        /// <param Name="drive">DiscoveredNode</param>
        private void AddNodeToDrivesBySerial(DiscoveredDrive drive)
        {
            // Creates a one-element list keyed by the full serial; if the key already exists the
            // drive is only logged, not stored. Callers hold the _drives lock.
            Logger.Info($"Adding node to drives by serial: {drive.Address.WholeAddressAsString} (IsDuplicate={drive.IsDuplicate})");
            if (!_drivesBySerial.ContainsKey(drive.SerialNumber))
            {
                _drivesBySerial.Add(drive.SerialNumber, new List<DiscoveredDrive> { drive });
                return;
            }

            // This should never happen - it means duplicates have been added to the _drivesBySerial collection.
            Logger.Error("Key already exists!");
        }

        /// <summary>
        /// Trim a BLE serial number to 10 characters and returns true if Serial is a valid serial number (numeric).
        /// </summary>
        /// <param Name="Serial">Serial number to trim.</param>
        /// <param Name="Result">string to receive the trimmed serial.</param>
        /// <returns> Returns true if serial number is a valid number when trimmed.</returns>
        private bool TrimSerial(string Serial, out string Result)
        {
            // Keeps only the last ten characters and reports whether they parse as a long.
            // Example: AB1234567890 becomes 1234567890 and returns true; a null or nine-character
            // input comes back unchanged with false.
            bool valid = false;
            if (Serial != null && Serial.Length >= 10)
            {
                Serial = Serial.Substring(Serial.Length - 10);
                if (long.TryParse(Serial, out _))
                {
                    valid = true;
                }
            }
            Result = Serial;
            return valid;
        }

        /// <summary>
        /// Split a bluetooth advert name (containing drive name and serial number) into a node name and serial number.
        /// </summary>
        /// <param Name="input">Name and serial to split</param>
        /// <param Name="name">Split name</param>
        /// <param Name="serial">Split serial</param>
        /// <returns>Returns true if successfully split</returns>
        private bool SplitNameAndSerial(string input, out string name, out string serial)
        {
            // Succeeds only when the input is exactly name, hyphen and a valid serial, or ends in
            // a bare hyphen; on failure the outputs may still hold partial values, so callers only
            // use them when true is returned.
            bool success = false;
            name = "";
            serial = "";

            if (input != null)
            {
                // The last hyphen is used so names containing hyphens keep them: A-B-1234567890
                // gives name A-B and serial 1234567890.
                int hyphenPos = input.LastIndexOf('-');
                if (hyphenPos > 0)
                {
                    name = input.Substring(0, hyphenPos);
                }

                if (hyphenPos >= 0)
                {
                    string SerialStr = input.Substring(hyphenPos + 1);
                    // The serial must be exactly BLUETOOTHLE_SERIAL_LENGTH characters and parse as
                    // ulong; otherwise it stays empty and the length check below normally fails.
                    if (SerialStr.Length == BLUETOOTHLE_SERIAL_LENGTH && ulong.TryParse(SerialStr, out _))
                    {
                        serial = input.Substring(hyphenPos + 1);
                    }
                }

                // Length check confirms nothing was discarded. Drive-1234567890 gives 5 + 10 + 1 =
                // 16, success; Drive-12 gives 5 + 0 + 1 = 6 against 8, failure; Drive- gives 6
                // against 6, success with an empty serial; a one-character input with no hyphen
                // gives 0 + 0 + 1 = 1, success with both outputs empty.
                if (name.Length + serial.Length + 1 == input.Length)
                {
                    success = true;
                }
            }
            return success;
        }

        #region event handlers

        /// <summary>
        /// Event fired to inform that a device has been identified
        /// </summary>
        /// <param Name="sender">the sender object </param>
        /// <param Name="Args">Additional event arguments - contains the discovered node</param>
        public delegate void NodeDiscoveredHandler(object sender, NodeDiscoveredEventArgs Args);

        /// <summary>
        /// Event fired to inform that a device is being looked for
        /// </summary>
        /// <param Name="sender">the sender object </param>
        /// <param Name="Args">Additional event arguments - contains the protocol and address being looked at</param>
        public delegate void LookingForNodeHandler(object sender, LookingForNodeEventArgs Args);

        /// <summary>
        /// Event fired to inform that exploration is complete
        /// </summary>
        /// <param Name="Sender">the sender object </param>
        public delegate void NodeDiscoveryCompleteHandler(object sender);

        /// <summary>
        /// Event fired to inform that a network has been identified
        /// </summary>
        /// <param Name="sender">the sender object </param>
        /// <param Name="Args">Additional event arguments - contains the discovered network</param>
        public delegate void LookingOnNetworkHandler(object sender, LookingOnNetworkEventArgs args);

        #endregion event handlers

        /// <summary>
        /// The currently active Network Explorer arguments.
        /// This is used for reporting errors to the client where explorer argument are involved
        /// </summary>
        public NetworkExplorerArguments Arguments
        {
            get { return _arguments; }
        }

        /// <summary>
        /// Is the Network Explorer running or not.
        /// Note that in some cases, this may return false even when the Network Explorer is not fully
        /// finished, or at least not exited.
        /// </summary>
        public bool Running
        {
            // _isRunning is set only once WorkerDoWork starts, so this can read false for a short
            // time after Go has returned, before the worker thread begins.
            get { return _isRunning; }
        }

        /// <summary>
        /// Stops the Network Explorer.
        /// This call blocks until the network explorer has stopped.
        /// </summary>
        private void StopSync()
        {
            // Clearing the run flag makes the scan loops exit at their next check; the loop then
            // polls every 10 ms until WorkerDoWork has cleared _isRunning.
            _runCommanded = false;
            while (_isRunning)
            {
                Thread.Sleep(10);
            }
            // Once the handlers are detached, a completion from this worker not yet delivered no
            // longer reaches OnWorkerCompleted, so no NodeDiscoveryComplete is posted for that
            // run.
            if (_worker != null)
            {
                _worker.DoWork -= WorkerDoWork;
                _worker.RunWorkerCompleted -= OnWorkerCompleted;
                _worker.Dispose();
                _worker = null;
            }
        }

        /// <summary>
        /// Stops the Network Explorer.
        /// This call returns immediately
        /// </summary>
        public void Stop()
        {
            // Acts only while a run is commanded and returns without waiting; the worker notices
            // the cleared flag at its next check, and _stopAsyncCommanded makes OnWorkerCompleted
            // still report completion.
            if (_runCommanded)
            {
                _stopAsyncCommanded = true;
                _runCommanded = false;
            }
        }

        /// <summary>
        /// Initiate node discovery.
        /// </summary>
        public void Go(NetworkExplorerArguments Arguments)
        {
            // The previous run is stopped and its worker disposed first, so the old scan has left
            // WorkerDoWork before the collections below are cleared.
            StopSync();

            if (Arguments == null)
            {
                _arguments = new NetworkExplorerArguments();
            }
            else
            {
                _arguments = Arguments;
            }

            // Cleared under the _drives lock that AddNode uses; _unconfiguredNodes is cleared here
            // without taking its own lock.
            lock (_drives)
            {
                _drives.Clear();
                _drivesBySerial.Clear();
                _unconfiguredNodes.Clear();
            }
            // The run flag must be set before the worker starts, because WorkerDoWork checks it
            // before each protocol and would otherwise scan nothing.
            _runCommanded = true;
            _worker = new BackgroundWorker();
            _worker.DoWork += WorkerDoWork;
            _worker.RunWorkerCompleted += OnWorkerCompleted;

            _worker.RunWorkerAsync();
        }

        /// <summary>
        /// This can be used to cause an identify request with an 'attention' field set. This is intended to tell drives attached to the 
        /// network that they should flash any keypads fitted and set themselves to a known state.
        /// </summary>
        public void NodeIdentifyRequest(PhysicalAddress targetAddress, PhysicalAddress adapter = null)
        {
            // Sends an identification request to the target MAC through a new FenteVio explorer
            // object, passing the adapter MAC or null. Nothing happens if the object does not cast
            // to ICTNetworkExplorer2, and any exception from the request is discarded.
            var com = new FenteVio.CTNetworkExplorer() as FenteVio.ICTNetworkExplorer2;
            if (com != null)
            {
                try
                {
                    com.RequestNodeIdentification(adapter != null ? adapter.ToString() : null, targetAddress.ToString());
                }
                catch 
                {
                }
            }
        }

        /// <summary>
        /// This can be used to cause an identify request with an 'attention' field set. This is intended to tell drives attached to the 
        /// network that they should flash any keypads fitted and set themselves to a known state.
        /// </summary>
        public void NodeIdentifyRequest(IPAddress targetAddress, PhysicalAddress adapter = null)
        {
            // Same request by IP address; unlike the MAC overload, this one also starts a
            // background keypad flash at that IP over the Ethernet protocol when the cast
            // succeeds.
            var com = new FenteVio.CTNetworkExplorer() as FenteVio.ICTNetworkExplorer2;
            if (com != null)
            {
                try
                {
                    com.RequestNodeIdentification(adapter != null ? adapter.ToString() : null, targetAddress.ToString());
                }
                catch 
                {
                }
                // FlashKeypadBacklightAsync returns immediately; the flash continues on its own
                // task after this method returns.
                var comms = CommsAddress.CreateIPAddress(targetAddress);
                FlashKeypadBacklightAsync(Protocol.EthernetProtocol(), comms);
            }
        }
        
        /// <summary>
        /// This can be used to cause an identify request with an 'attention' field set. This is intended to tell drives attached to the 
        /// network that they should flash any keypads fitted and set themselves to a known state.
        /// </summary>
        public void NodeIdentifyRequest(Protocol protocol, CommsAddress address)
        {
            // DHCP will allow you to use the same ipc address as an existing node so we'll identify by MAC addresses for a more selective approach
            // as the Broadcast locator could match on the temporary ip address, rather than the persistent mac address.
            if (address.IsIPAddress)
            {
                // IP targets go to the IP overload with no adapter, which sends the identification
                // request and flashes over Ethernet; the protocol argument is not used on this
                // path.
                NodeIdentifyRequest(address.NetIPAddress);
            }
            else
            {
                // Non-IP addresses skip the identification request and go straight to the keypad
                // flash with the given protocol.
                FlashKeypadBacklightAsync(protocol, address);
            }
        }

        /// <summary>
        /// Flashes the keypads fitted to the drive at the given address.
        /// </summary>
        private void FlashKeypadBacklightAsync(Protocol protocol, CommsAddress address)
        {
            // Runs on a task started by Task.Factory.StartNew, with its own BlockingCommsUser
            // rather than the shared one, so it can run during a scan. It identifies the product
            // family, then either flashes keypad lighting and restores it, or writes a single
            // keypad parameter, depending on the family.
            Task.Factory.StartNew(() =>
            {
                // blink all coms channels in one request
                if (address.Slot != 0)
                {
                    // Normalising to slot 0 makes requests for different slots of one drive map to
                    // the same entry in the active set.
                    address = new CommsAddress(address, 0);
                }

                lock (_keypadFlashActiveAddresses)
                {
                    // A flash already running for this address takes precedence; this request ends
                    // without doing anything.
                    if (_keypadFlashActiveAddresses.Contains(address))
                    {
                        return;
                    }
                    _keypadFlashActiveAddresses.Add(address);
                }

                var user = new BlockingCommsUser();
                // A null protocol falls back to Ethernet for IP addresses and the default RTU
                // protocol for everything else.
                T_STATUS status = user.Go(protocol ?? (address.IsIPAddress ? Protocol.EthernetProtocol() : Protocol.DefaultRTUProtocol()));
                // When the comms user cannot start, the address is released so a later request can
                // try again.
                if (status != T_STATUS.OK)
                {
                    user.Dispose();
                    lock (_keypadFlashActiveAddresses)
                    {
                        _keypadFlashActiveAddresses.Remove(address);
                    }
                    return;
                }

                ECMPIdentifyResponse resp;
                // Only PRODUCT_FAMILY is requested; ProductType and DriveDerivative in the
                // response select the branches below.
                var activeIdRequest = new ECMPIdentifyRequest(new T_IDENTIFY_ATTRIBUTE[] { T_IDENTIFY_ATTRIBUTE.PRODUCT_FAMILY });
                var rspStatus = user.Identify(address, activeIdRequest, out resp);
                // Failed identifies and non-drive categories skip to disposal and release of the
                // address.
                if (rspStatus == T_RESPONSE_STATUS.SUCCESS && resp.Category == T_IDENTIFY_CATEGORY.DRIVE)
                {
                    // Product family values 0 and 1 read the keypads-fitted parameter and flash
                    // any standard keypads found.
                    if (resp.ProductType == Gt8ProductFamily || resp.ProductType == OlympianProductFamily)
                    {
                        // Gt8, Olympian or UD4 drive

                        // Get the number of keypads fitted
                        ECMPReadResponse rdResp;
                        var keypadInfoRequest = new ECMPReadRequest(KeypadsFittedMenu, KeypadsFittedParam);
                        var rdRspStatus = user.Read(address, keypadInfoRequest, out rdResp);
                        if (rdRspStatus == T_RESPONSE_STATUS.SUCCESS)
                        {
                            // First value of the keypads-fitted parameter. Example: 3 means both a
                            // local and a remote keypad; 2 means remote only.
                            int keypadInfo = rdResp.ParameterValues[0].Value.INTData;

                            // Olympian products need the 'new bit' masking off
                            if (resp.ProductType == OlympianProductFamily && resp.DriveDerivative != UnidriveM400Derivative)
                            {
                                keypadInfo &= 2;
                            }
                            bool localKeypadFitted = (keypadInfo & 1) != 0;
                            bool remoteKeypadFitted = (keypadInfo & 2) != 0;
                            bool newAdvancedKeypadFitted = false;
                            bool newAdvancedKeypadRemote = false;

                            // The local keypad is addressed as slot 32 and the remote one as slot
                            // 16 of the same drive address in all reads and writes below.
                            var addrLocalSlot = new CommsAddress(address, 32);
                            var addrRemoteSlot = new CommsAddress(address, 16);
                            
                            // Original values of parameter 0.2 on each keypad, saved before
                            // flashing so they can be written back afterwards.
                            int origButtonFlash = 0;
                            int origRemoteButtonFlash = 0;
                            if (localKeypadFitted)
                            {
                                if (user.Read(addrLocalSlot, new ECMPReadRequest(0, 2), out rdResp) == T_RESPONSE_STATUS.SUCCESS)
                                {
                                    origButtonFlash = (int)rdResp.ParameterValues[0].Value.UINTData;
                                }
                                else
                                {
                                    // A keypad whose current value cannot be read is treated as
                                    // absent, so it is neither flashed nor restored.
                                    localKeypadFitted = false;
                                }
                            }
                            if (remoteKeypadFitted)
                            {
                                if (user.Read(addrRemoteSlot, new ECMPReadRequest(0, 2), out rdResp) == T_RESPONSE_STATUS.SUCCESS)
                                {
                                    origRemoteButtonFlash = (int)rdResp.ParameterValues[0].Value.UINTData;
                                }
                                else
                                {
                                    remoteKeypadFitted = false;
                                }
                            }

                            if (localKeypadFitted)
                            {
                                ECMPIdentifyResponse locKeypadId;
                                var locActiveIdRequest = new ECMPIdentifyRequest(new T_IDENTIFY_ATTRIBUTE[] { T_IDENTIFY_ATTRIBUTE.PRODUCT_FAMILY });
                                rspStatus = user.Identify(addrLocalSlot, locActiveIdRequest, out locKeypadId);
                                // An advanced keypad is removed from the flashing loop and handled
                                // by the single write further down instead.
                                if (rspStatus == T_RESPONSE_STATUS.SUCCESS && locKeypadId.OptionID == AdvancedKeypadOptId) // Advanced Keypad
                                {
                                    newAdvancedKeypadFitted = true;
                                    localKeypadFitted = false;
                                }
                            }

                            if (remoteKeypadFitted)
                            {
                                ECMPIdentifyResponse remKeypadId;
                                var remActiveIdRequest = new ECMPIdentifyRequest(new T_IDENTIFY_ATTRIBUTE[] { T_IDENTIFY_ATTRIBUTE.PRODUCT_FAMILY });
                                rspStatus = user.Identify(addrRemoteSlot, remActiveIdRequest, out remKeypadId);
                                if (rspStatus == T_RESPONSE_STATUS.SUCCESS && remKeypadId.OptionID == AdvancedKeypadOptId) // Advanced Keypad
                                {
                                    newAdvancedKeypadRemote = true;
                                    remoteKeypadFitted = false;
                                }
                            }

                            if (newAdvancedKeypadFitted)
                            {
                                ECMPWriteResponse wrResp;
                                // One write replaces the on/off loop for an advanced keypad; its
                                // result is not checked.
                                user.Write(addrLocalSlot, new ECMPWriteRequest(5, 4, 7, 1, 0), out wrResp);
                                                                
                            }
                            if (newAdvancedKeypadRemote)
                            {
                                ECMPWriteResponse wrResp;
                                user.Write(addrRemoteSlot, new ECMPWriteRequest(5, 4, 7, 1, 0), out wrResp);
                            }

                            // Non-short-circuit OR on two plain bools, giving the same result as
                            // ||.
                            if (localKeypadFitted | remoteKeypadFitted)
                            {
                                bool on = false;
                                const int numSteps = 4;
                                // Four bursts of six writes alternating 0 and 100, starting at 0.
                                // Each write of 0 is followed by 200 ms and each write of 100 by
                                // 400 ms, and each burst ends with 500 ms, so a full flash takes
                                // about 4 × (3 × 200 + 3 × 400 + 500) = 9200 ms plus write time.
                                // After six toggles on is false again, so every burst starts with
                                // 0.
                                for (int repeat = 0; repeat < numSteps; ++repeat)
                                {
                                    for(int i=0; i < 6; ++i)
                                    {
                                        ECMPWriteResponse wrResp;
                                        if (localKeypadFitted)
                                        {
                                            if ((rspStatus = user.Write(addrLocalSlot, new ECMPWriteRequest(0, 2, on ? 100 : 0, 0), out wrResp)) != T_RESPONSE_STATUS.SUCCESS)
                                            {
                                                // A failed write ends only the current burst; the
                                                // outer loop still runs its remaining bursts.
                                                break;
                                            }
                                        }
                                        if (remoteKeypadFitted)
                                        {
                                            if ((rspStatus = user.Write(addrRemoteSlot, new ECMPWriteRequest(0, 2, on ? 100 : 0, 0), out wrResp)) != T_RESPONSE_STATUS.SUCCESS)
                                            {
                                                break;
                                            }
                                        }
                                        Thread.Sleep(on ? 400 : 200);

                                        on = !on;
                                    }
                                    Thread.Sleep(500);
                                }
                                // Each keypad that took part in the flashing is written back to
                                // the value saved before it started.
                                if (localKeypadFitted)
                                {
                                    ECMPWriteResponse wrResp;
                                    user.Write(addrLocalSlot, new ECMPWriteRequest(0, 2, origButtonFlash, 0), out wrResp);
                                }
                                if(remoteKeypadFitted)
                                {
                                    ECMPWriteResponse wrResp;
                                    user.Write(addrRemoteSlot, new ECMPWriteRequest(0, 2, origRemoteButtonFlash, 0), out wrResp);
                                }
                            }
                        }
                    }

                    // Family 2 and the IsC300PM case read no keypad state; one write is made using
                    // KeypadsFittedMenu with keypadId 51 for the IsC300PM case and 31 otherwise.
                    // The response is not checked.
                    if (resp.ProductType == HeliumProductFamily || IsC300PM(resp))
                    {
                        // Helium or PM
                        ECMPWriteResponse wrResp;

                        int keypadId = IsC300PM(resp) ? 51 : 31;
                        user.Write(address, KeypadsFittedMenu, keypadId, 1, 0, out wrResp);
                    }
                }
                // Reached on every path that started the comms user; afterwards the address is
                // released so a later flash can run.
                user.Dispose();

                lock (_keypadFlashActiveAddresses)
                {
                    _keypadFlashActiveAddresses.Remove(address);
                }
            });
        }

        /// <summary>
        /// Guards creation of the shared message-loop thread when several instances are constructed
        /// at once.
        /// </summary>
        private static readonly object _lockObject = new object();
        /// <summary>
        /// Slot-0 addresses with a keypad flash in progress; static, so it spans all instances, and
        /// locked on itself.
        /// </summary>
        private static readonly List<CommsAddress> _keypadFlashActiveAddresses = new List<CommsAddress>();

        /// <summary>
        /// Creates a variable to manage discovery and initializes components used during the discovery process.
        /// </summary>
        public NetworkExplorer()
        {
            // Without a current context a default SynchronizationContext is used, whose Post
            // queues event callbacks to the thread pool.
            _context = SynchronizationContext.Current ?? new SynchronizationContext();

            lock (_lockObject)
            {
                // Only the first instance in the process starts the thread. Because the
                // constructor waits for the signal, _commsUser is assigned before any constructor
                // returns.
                if (_messageLoopThread == null)
                {
                    // Start new thread for message loop.
                    using (AutoResetEvent signal = new AutoResetEvent(false))
                    {
                        // The comms user is created on this thread, which then runs a Windows
                        // Forms message loop, so it belongs to an STA thread that pumps messages.
                        _messageLoopThread = new Thread(() =>
                        {
                            _commsUser = new BlockingCommsUser();

                            // Signal that the thread is running.
                            signal.Set();

                            System.Windows.Forms.Application.Run();
                        })
                        { IsBackground = true };

                        _messageLoopThread.SetApartmentState(ApartmentState.STA);

                        // Started only after SetApartmentState, which must be called before the
                        // thread starts.
                        _messageLoopThread.Start();

                        // Waits for the signal to stop before continuing.
                        signal.WaitOne();
                    }
                }
            }
        }

        /// <summary>
        /// Stop
        /// </summary>
        public void Dispose()
        {
            // Blocks until any running scan finishes; the static message-loop thread and
            // _commsUser remain for other instances.
            StopSync();
        }

        /// <summary>
        /// Identifies one node on demand with the shared comms user: a CANopen profile response
        /// becomes a DiscoveredCANOpenDevice, anything else a DiscoveredDrive with option modules,
        /// entry slot and name. Returns null when the serial-number identify fails. The result is
        /// neither stored in the collections nor announced through events.
        /// </summary>
        public DiscoveredNode DiscoverNode(Protocol protocol, CommsAddress commsAddress)
        {
            // We set this so that, if we are already attempting to identify the device the user is waiting for,
            // we can resume once that has completed (will be connected).
            bool newUserWasRequired = !_commsUser.IsActive;
            // A user that was already active is used as it is and left running; only a user
            // started here is stopped before returning.
            if (newUserWasRequired)
            {
                _commsUser.Go(protocol);
            }

            if (_commsUser.Identify(commsAddress, new ECMPIdentifyRequest(new[] { T_IDENTIFY_ATTRIBUTE.SERIAL_NUMBER }), out var resp) == T_RESPONSE_STATUS.SUCCESS)
            {
                DiscoveredNode node;

                if (resp.Category == T_IDENTIFY_CATEGORY.CANOPEN_PROFILE)
                {
                    // The device name comes from a second DEVICE_NAME identify; if that fails or
                    // returns null, the name is left unset.
                    var dev = DiscoveredCANOpenDevice.CreateDevice(protocol, commsAddress, resp.CANopenProfileId);

                    if (_commsUser.Identify(commsAddress, new ECMPIdentifyRequest(new[] { T_IDENTIFY_ATTRIBUTE.DEVICE_NAME }), out resp) == T_RESPONSE_STATUS.SUCCESS)
                    {
                        if (resp.AttributeData != null)
                        {
                            dev.DeviceName = resp.AttributeData.Trim();
                        }
                    }

                    node = dev;
                }
                else
                {
                    // The serial identify response supplies type, derivative, factory-fit option
                    // and serial number.
                    var drive = new DiscoveredDrive(protocol, commsAddress)
                    {
                        DriveType = resp.ProductType,
                        Derivative = resp.DriveDerivative,
                        FactoryFitOptionID = resp.OptionID,
                        SerialNumber = resp.AttributeData
                    };

                    GetOptionInformation(commsAddress, drive);
                    // For IP addresses, the entry slot is taken from an option module whose
                    // interface IP equals the address; if several match, the last one wins, and
                    // with none EntrySlotNumber is left as it was.
                    if (commsAddress.IsIPAddress == true)
                    {
                        foreach (var opt in drive.OptionModules)
                        {
                            if (opt.InterfaceAddress != null && Equals(opt.InterfaceAddress.NetIPAddress, commsAddress.NetIPAddress))
                            {
                                drive.EntrySlotNumber = opt.SlotID;
                            }
                        }
                    }

                    if (_commsUser.Identify(commsAddress, new ECMPIdentifyRequest(new[] { T_IDENTIFY_ATTRIBUTE.DEVICE_NAME }), out resp) == T_RESPONSE_STATUS.SUCCESS)
                    {
                        if (resp.AttributeData != null)
                        {
                            drive.DriveName = resp.AttributeData.Trim();
                        }
                    }

                    node = drive;
                }

                if (newUserWasRequired)
                {
                    _commsUser.Stop();
                }

                return node;
            }

            if (newUserWasRequired)
            {
                _commsUser.Stop();
            }

            return null;
        }

        private void OnWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs when the BackgroundWorker finishes. NodeDiscoveryComplete is posted only if the
            // run was still commanded or ended through Stop; then all three flags are reset so the
            // next Go starts from a clean state.
            if (_runCommanded || _stopAsyncCommanded)
            {
                _context.Post(state =>
                {
                    NodeDiscoveryComplete?.Invoke(this);
                }, null);
            }
            _runCommanded = false;
            _isRunning = false;
            _stopAsyncCommanded = false;
        }

        private void IndicateLookingForNode(Protocol protocol, CommsAddress address)
        {
            // Nothing is posted once the run flag is cleared, so a stopped scan stops reporting
            // progress.
            if (_runCommanded)
            {
                _context.Post(b =>
                {
                    if (LookingForNode != null)
                    {
                        LookingForNode(this, new LookingForNodeEventArgs(protocol, address));
                    }
                }, null);
            }
        }

        private void NewNodeDiscovered(DiscoveredNode node)
        {
            // Once the run has been stopped, late nodes are neither stored nor announced.
            if (_runCommanded)
            {
                AddNode(node);

                var drive = node as DiscoveredDrive;
                // Non-drive nodes are never treated as duplicates, so their events are never
                // suppressed by the duplicate option.
                var isDuplicate = false;
                if (drive != null)
                {
                    isDuplicate = drive.IsDuplicate;
                }

                // need to decide whether to suppress notification of the node being discovered. We never notify if the node is duplicated and the consumer has requested it to be suppressed.
                // For BLE, we never notify if the serial is 0 and we were told to ignore nodes with 0 serials. Normally, we will have seen a node with a serial number in the main code and not notify,
                // but if we have previously seen a node advertising only and are now seeing one properly connected we should notify as the new instance will have a serial.
                if ((_arguments.SuppressNodeDiscoveredEventForDuplicates & isDuplicate) ||
                    (drive != null && drive.Address.IsBluetoothAddress && _arguments.IgnoreBLEDevicesWithNoSerial && drive.SerialNumber.IsEmptyOrZero()))
                {
                    // Suppressed nodes have already been stored by AddNode; only the
                    // NodeDiscovered event is skipped.
                    return;
                }

                Logger.Info($"Invoking node discovered event for: {node.Address.WholeAddressAsString}");

                // The posted callback captures the node, so handlers receive the same object that
                // was stored in _drives.
                _context.Post(b =>
                {
                    NodeDiscovered?.Invoke(this, new NodeDiscoveredEventArgs(node));
                }, null);
            }
        }

        private void IndicateLookingOnNetwork(NetworkInterface networkInterface)
        {
            // Posted once for each interface that is up, just before that interface is explored.
            if (_runCommanded)
            {
                _context.Post(b =>
                {
                    LookingOnNetwork?.Invoke(this, new LookingOnNetworkEventArgs(networkInterface));
                }, null);
            }
        }

        /// <summary>
        /// Two phases: each already-connected device is identified over the shared comms user and
        /// reported as connected, then an advertisement watcher filtered on a manufacturer company
        /// ID listens for BluetoothLEScanTime seconds while Watcher_Received reports each advert. A
        /// device seen in both phases, or advertising repeatedly, is sorted out by AddNode's
        /// duplicate rules.
        /// </summary>
        private void ExploreBLE()
        {
            {
                // First use APIs to look to see if there is a connected drive (eg - user has paired)
                foreach (var device in BluetoothLEUtilities.GetConnectedDevices())
                {
                    Protocol protocol = Protocol.BluetoothLEProtocol();
                    // Devices whose key does not parse as a CommsAddress are skipped without being
                    // reported.
                    if (CommsAddress.TryParse(device.Key.ToString(), out var address))
                    {
                        IndicateLookingForNode(protocol, address);
                        // Progress is reported for the parsed address, but the stored drive uses
                        // its slot-0 clone.
                        address = (CommsAddress)address.Clone(0);
                        var drive = new DiscoveredDrive(Protocol.BluetoothLEProtocol(), address);
                        try
                        {
                            // Although our MAC addresses are in the MAC address space reserved for Vendor Specific use, they may not be unique in those discovered over multiple BLE adapters.
                            // Stopping BEFORE starting ensures we don't conflict with any instances of _commsUser that remain from eg. user selecting multiple adapters to search for. 
                            _commsUser.Stop(true);
                            // A failed start throws; the finally block stops the user and the
                            // exception leaves ExploreBLE, so the remaining connected devices and
                            // the advert phase are skipped.
                            var status = _commsUser.Go(protocol);
                            if (status != T_STATUS.OK)
                            {
                                throw new CommsServerException($"Failed to start comms: {status}");
                            }

                            // A failed identify is only logged; the drive is still reported, just
                            // without type and derivative.
                            if (_commsUser.Identify(address,
                                new ECMPIdentifyRequest(new[] { T_IDENTIFY_ATTRIBUTE.SERIAL_NUMBER }),
                                out ECMPIdentifyResponse resp) == T_RESPONSE_STATUS.SUCCESS)
                            {
                                drive.DriveType = resp.ProductType;
                                drive.Derivative = resp.DriveDerivative;
                            }
                            else
                            {
                                Logger.Warn($"ECMP identify failed for connected device ({address.PrimaryAddress})");
                            }
                        }
                        finally
                        {
                            _commsUser.Stop();
                        }

                        Logger.Info($"Connected node found. Value = {device.Value}");
                        // Name and serial come from the connected device's name text, not from the
                        // identify response.
                        if (SplitNameAndSerial(device.Value, out string driveName, out string driveSerial))
                        {
                            drive.DriveName = driveName;
                            drive.SerialNumber = driveSerial;
                            if (driveSerial == string.Empty)
                            {
                                Logger.Warn($"Drive serial number not present!");
                            }
                        }
                        drive.IsConnected = true;
                        // PrimaryAddress is parsed as a decimal ulong for the pairing check; a
                        // connected device is marked connected whether or not it is paired.
                        drive.IsPaired = BluetoothLEUtilities.IsPaired(ulong.Parse(address.PrimaryAddress));

                        // Every parsed connected device is reported, whether or not identify
                        // succeeded.
                        NewNodeDiscovered(drive);
                    }
                }
            }

            var watcherFilter = new BluetoothLEAdvertisementFilter();
            // Information about Manufacturer data and how its used can be found here: https://www.bluetooth.com/specifications/assigned-numbers/company-identifiers.

            // The CompanyID used is 0x20d3 https://www.bluetooth.com/specifications/assigned-numbers/ but the .Net framework above wants a short value
            // 0x20d3 = 8419
            BluetoothLEManufacturerData manufacturerData = new BluetoothLEManufacturerData();
            manufacturerData.CompanyId = 8419;

            // With this filter only adverts carrying manufacturer data for that company ID reach
            // Watcher_Received.
            watcherFilter.Advertisement.ManufacturerData.Add(manufacturerData);

            var watcher = new BluetoothLEAdvertisementWatcher(watcherFilter);

            // The watcher delivers adverts through callbacks while the loop below waits; AddNode's
            // lock serialises the collection updates those callbacks make.
            watcher.Received += Watcher_Received;
            watcher.Start();

            // Polls every 100 ms and stops at the deadline or as soon as the run flag clears,
            // whichever comes first. Example: with a 10 s window, a Stop at 3 s ends the scan
            // within about 100 ms.
            DateTime end = DateTime.Now.AddSeconds(BluetoothLEScanTime);
            bool stop = false;
            while (!stop)
            {
                Thread.Sleep(100);
                if (!_runCommanded)
                {
                    stop = true;
                }
                if (DateTime.Now > end)
                {
                    stop = true;
                }
            }
            // The handler is removed before the watcher is stopped, so no further adverts are
            // processed for this run.
            watcher.Received -= Watcher_Received;
            watcher.Stop();
        }

        /// <summary>
        /// This is called every time a bluetooth LE advertisement is received that matches the manufacturer data filter.
        /// </summary>
        /// <param Name="sender">BluetoothLEAdvertisementWatcher</param>
        /// <param Name="args">Advert</param>
        private void Watcher_Received(BluetoothLEAdvertisementWatcher sender, BluetoothLEAdvertisementReceivedEventArgs args)
        {
            // Builds a drive from a single advertisement: name and serial from LocalName, signal
            // strength, and type, derivative and status from the first manufacturer-data section.
            Protocol protocol = Protocol.BluetoothLEProtocol();
            if (CommsAddress.TryParse(args.BluetoothAddress.ToString(), out var address))
            {
                IndicateLookingForNode(protocol, address);
                address = (CommsAddress)address.Clone(0);
                var drive = new DiscoveredDrive(protocol, address);

                Logger.Info($"Advertised node found. Value = {args.Advertisement.LocalName}");

                if (SplitNameAndSerial(args.Advertisement.LocalName, out var driveName, out var driveSerial))
                {
                    drive.DriveName = driveName;
                    drive.SerialNumber = driveSerial;
                    if (driveSerial == string.Empty)
                    {
                        Logger.Warn($"Drive serial number not present!");
                    }
                }

                drive.BLStrength = args.RawSignalStrengthInDBm;

                var manufacturerSections = args.Advertisement.ManufacturerData;
                if (manufacturerSections.Count > 0)
                {
                    // Only use the first advertisement as nothing that we will be processing will create more than one.
                    BluetoothLEManufacturerData manufacturerData = manufacturerSections[0];

                    // Layout read here: bytes 0 and 1 hold the drive type big-endian, byte 2 the
                    // derivative and byte 3 the status. Example: payload 00 0A 03 01 gives type
                    // 10, derivative 3, status 1.
                    var data = new byte[manufacturerData.Data.Length];
                    using (var reader = DataReader.FromBuffer(manufacturerData.Data))
                    {
                        reader.ReadBytes(data);
                    }

                    if (data.Length >= 4)
                    {
                        drive.DriveType = BinaryPrimitives.ReadInt16BigEndian(data);
                        drive.Derivative = data[2];
                        drive.Status = data[3];
                    }
                    else
                    {
                        Logger.Warn($"Manufacturer data too short ({data.Length} bytes) for advertised node.");
                    }
                    // Pairing is checked only when a manufacturer-data section is present;
                    // otherwise IsPaired keeps its default.
                    drive.IsPaired = BluetoothLEUtilities.IsPaired(args.BluetoothAddress);
                }

                // Every parsed advert is reported, so a device advertising repeatedly causes
                // repeated calls; AddNode and NewNodeDiscovered decide what is kept and what is
                // announced.
                NewNodeDiscovered(drive);
            }
        }

        /// <summary>
        /// Switches the FenteVio comms parameters to KN_PROTOCOL_CTMODTCP, starts the shared user
        /// on Ethernet and, for each interface that is up, runs the FenteVio explorer through the
        /// adapter MAC, optionally limited to an address range. Found ECMP nodes are identified and
        /// reported; unconfigured nodes on the adapter's subnet are identified, others are kept in
        /// _unconfiguredNodes. The finally block stops the user and restores the original protocol
        /// setting.
        /// </summary>
        private void ExploreEthernet()
        {
            var net = new FenteVio.CTComms();
            FenteVio.KNM_PARAMETERS parameters = new FenteVio.KNM_PARAMETERS();
            // Stays null if reading the parameters fails, which tells the finally block there is
            // nothing to restore.
            FenteVio.enmKnProtocols? ctModTcpOnly = null;


            try
            {
                _commsUser.Stop(true);
                var knStatus = net.GetParameters(ref parameters);
                if (knStatus != FenteVio.enmKnReturnCodes.KN_RETURN_SUCCESS)
                {
                    throw new CommsServerException(string.Format("Failed to get comms parameters: {0}", knStatus));
                }
                // The original protocol is saved before being forced so the finally block can put
                // it back.
                ctModTcpOnly = parameters.Protocol;
                if (ctModTcpOnly != FenteVio.enmKnProtocols.KN_PROTOCOL_CTMODTCP)
                {
                    parameters.Protocol = FenteVio.enmKnProtocols.KN_PROTOCOL_CTMODTCP;
                    knStatus = net.SetParameters(ref parameters);
                }

                var protocol = Protocol.EthernetProtocol();
                var status = _commsUser.Go(protocol);
                if (status != T_STATUS.OK)
                {
                    throw new CommsServerException(string.Format("Failed to start comms: {0}", status));
                }

                // explorer3 is null when the object does not expose ICTNetworkExplorer3; the range
                // overload is then never used.
                var explorer = (FenteVio.ICTNetworkExplorer2)new FenteVio.CTNetworkExplorer();
                var explorer3 = explorer as FenteVio.ICTNetworkExplorer3;
                // Used on the per-node IP path to read DHCP, netmask and gateway settings for
                // nodes found without hierarchical results.
                var configuration = new FenteVio.NodeConfiguration() as FenteVio.INodeConfiguration2;
                var explorerEthernetArguments = _arguments.EthernetArguments;
                var networkInterfaces = explorerEthernetArguments.NetworkInterfaces;

                for (int i = 0; i < networkInterfaces.Count; i++ )
                {
                    // A stop ends the interface loop before the next adapter; the finally block
                    // still restores the settings.
                    if (_runCommanded == false)
                    {
                        break;
                    }

                    var networkInterface = networkInterfaces[i];
                    if (networkInterface.OperationalStatus == OperationalStatus.Up)
                    {
                        IndicateLookingOnNetwork(networkInterface);

                        // Adapter MAC in colon-separated form; interfaces whose MAC formats to an
                        // empty string are not explored.
                        var string_mac = GetFormattedPhysicalAddressString(networkInterface.GetPhysicalAddress());

                        if (string.IsNullOrEmpty(string_mac) == false)
                        {
                            bool newStyleExploreSupported = true;
                            // Setting HierarchicalECMPResults throws InvalidCastException when
                            // unsupported; nodes are then handled by the per-node IP path below
                            // instead of the hierarchical one.
                            try
                            {
                                explorer.ExplorerOptions = FenteVio.enmExplorerOptions.HierarchicalECMPResults;
                            }
                            catch (InvalidCastException)
                            {
                                newStyleExploreSupported = false;
                            }

                            FenteVio.enmExplorerStatus status2;
                            // The range overload is used only when both range bounds are given and
                            // explorer3 exists; otherwise the basic ExploreNetwork call is made on
                            // the adapter.
                            if (explorerEthernetArguments.NetworkOrStartAddress == null
                                || explorerEthernetArguments.SubnetMaskOrEndAddress == null
                                || explorer3 == null)
                            {
                                status2 = explorer.ExploreNetwork(string_mac, false, true, false, false, "");
                            }
                            else
                            {
                                var networkOrStartAddress = explorerEthernetArguments.NetworkOrStartAddress.ToString();
                                var subnetMaskOrEndAddress = explorerEthernetArguments.SubnetMaskOrEndAddress.ToString();
                                status2 = explorer3.ExploreNetwork2(string_mac, networkOrStartAddress, subnetMaskOrEndAddress, false, true, false, false, "");
                            }
                           
                            // Invalid arguments and invalid protocol raise their own exceptions,
                            // and any status other than ExplorerOK raises
                            // ArgumentOutOfRangeException; each leaves through the finally block.
                            switch (status2)
                            {
                                case FenteVio.enmExplorerStatus.ExplorerArgumentsInvalid:
                                    throw new ExplorerArgumentsInvalidException();
                                case FenteVio.enmExplorerStatus.ExplorerInvalidProtocol:
                                    throw new ExplorerInvalidProtocolException();
                                case FenteVio.enmExplorerStatus.ExplorerOK:
                                    {
                                        var cancelled = false;

                                        // Waits for the explorer, checking every 100 ms. A stop
                                        // calls explorer.Stop once and keeps waiting until
                                        // InProgress clears, after which the nodes found so far
                                        // are still processed.
                                        while (explorer.InProgress)
                                        {
                                            Thread.Sleep(100);

                                            if (_runCommanded == false && cancelled == false)
                                            {
                                                explorer.Stop();
                                                cancelled = true;
                                            }
                                        }
                                        foreach (var item in explorer.Nodes)
                                        {
                                            var node = item as FenteVio.Node;
                                            if (node != null)
                                            {
                                                var node3 = node as FenteVio.INode2;

                                                // If we have MAC address we can go straight there
                                                if (newStyleExploreSupported == true && node3 != null)
                                                {
                                                    // Only types accepted by IsECMPNode are identified;
                                                    // other node types in the hierarchical results are
                                                    // ignored.
                                                    if(IsECMPNode(node3.Type) == true)
                                                    {
                                                        if (CommsAddress.TryParse(node.Address, out var commsAddress))
                                                        {
                                                            var newIpAddress = CommsAddress.CreateIPAddressWithPort(commsAddress.NetIPAddress, 6160);
                                                            IndicateLookingForNode(protocol, commsAddress);

                                                            var drive = new DiscoveredDrive(protocol, commsAddress);

                                                            ECMPIdentifyResponse idResp;
                                                            // A failed serial identify drops the node without
                                                            // reporting it.
                                                            if (_commsUser.Identify(commsAddress, new ECMPIdentifyRequest(new[] { T_IDENTIFY_ATTRIBUTE.SERIAL_NUMBER }), out idResp) == T_RESPONSE_STATUS.SUCCESS)
                                                            {
                                                                drive.DriveType = idResp.ProductType;
                                                                drive.Derivative = idResp.DriveDerivative;
                                                                drive.FactoryFitOptionID = idResp.OptionID;
                                                                drive.SerialNumber = idResp.AttributeData;
                                                                if (_commsUser.Identify(commsAddress, new ECMPIdentifyRequest(new[] { T_IDENTIFY_ATTRIBUTE.DEVICE_NAME }), out idResp) == T_RESPONSE_STATUS.SUCCESS)
                                                                {
                                                                    if (idResp.AttributeData != null)
                                                                    {
                                                                        drive.DriveName = idResp.AttributeData.Trim();
                                                                    }
                                                                }

                                                                // Option modules come from the explorer's hierarchy
                                                                // first, with parameter reads filling any slots it
                                                                // did not cover; UpdateEntryPointInfo then picks the
                                                                // entry slot from those options.
                                                                GetOptionInformation(commsAddress, drive, node3);
                                                                UpdateEntryPointInfo(drive);

                                                                lock (explorer)
                                                                {
                                                                    NewNodeDiscovered(drive);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Need to deal with MCi150 since they don't return MAC addresses
                                                    if (!IPAddress.TryParse(node.IPAddress, out var ipAddr))
                                                    {
                                                        // An unparsable IP aborts the whole Ethernet scan
                                                        // through the finally block, including the remaining
                                                        // adapters.
                                                        throw (new Exception("Invalid IP address returned from Comms Server"));
                                                    }

                                                    var address = CommsAddress.CreateIPAddress(ipAddr);
                                                    // The MAC is kept on the address because
                                                    // GetNodeConfiguration below looks the node up by
                                                    // it.
                                                    address.MACAddress = node.MACAddress;

                                                    IndicateLookingForNode(protocol, address);

                                                    bool dhcpEnabled;
                                                    bool dhcpInUse;
                                                    string subnetMask;
                                                    string defaultGateway;
                                                    // Settings are looked up by adapter MAC and node
                                                    // MAC; only the DHCP flags, netmask and gateway are
                                                    // kept.
                                                    configuration.GetNodeConfiguration(
                                                        string_mac,
                                                        node.MACAddress,
                                                        out _,
                                                        out dhcpEnabled,
                                                        out dhcpInUse,
                                                        out _,
                                                        out subnetMask,
                                                        out defaultGateway,
                                                        out _,
                                                        out _,
                                                        out _
                                                    );
                                                    address.DhcpEnabled = dhcpEnabled;
                                                    address.DhcpAcquired = dhcpInUse;
                                                    address.Netmask = subnetMask;
                                                    address.Gateway = defaultGateway;

                                                    var drive = new DiscoveredDrive(protocol, address);

                                                    ECMPIdentifyResponse idResp;
                                                    if (_commsUser.Identify(address, new ECMPIdentifyRequest(new[] { T_IDENTIFY_ATTRIBUTE.SERIAL_NUMBER }), out idResp) == T_RESPONSE_STATUS.SUCCESS)
                                                    {
                                                        drive.DriveType = idResp.ProductType;
                                                        drive.Derivative = idResp.DriveDerivative;
                                                        drive.FactoryFitOptionID = idResp.OptionID;
                                                        drive.SerialNumber = idResp.AttributeData;
                                                        if (_commsUser.Identify(address, new ECMPIdentifyRequest(new[] { T_IDENTIFY_ATTRIBUTE.DEVICE_NAME }), out idResp) == T_RESPONSE_STATUS.SUCCESS)
                                                        {
                                                            if (idResp.AttributeData != null)
                                                            {
                                                                drive.DriveName = idResp.AttributeData.Trim();
                                                            }
                                                        }

                                                        // Without hierarchical data, option modules come
                                                        // from parameter reads only, and
                                                        // UpdateEntryPointInfo is not called on this path.
                                                        GetOptionInformation(address, drive, null);
                                                        lock (explorer)
                                                        {
                                                            NewNodeDiscovered(drive);
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        if (newStyleExploreSupported)
                                        {
                                            // Adapter data for the same-subnet test applied to
                                            // each unconfigured node below.
                                            NetworkInterfaceData ifd = new NetworkInterfaceData(networkInterface);

                                            foreach (FenteVio.IUnconfiguredNode item in explorer.UnconfiguredNodes)
                                            {
                                                FenteVio.IUnconfiguredNode unode = item;
                                                if(unode.Name == SMEthernetName)
                                                {
                                                    // Ignore SM-Ethernet devices!
                                                    continue;
                                                }

                                                // Only nodes on the same subnet as the adapter are tried directly; others are kept as unconfigured.
                                                if (!IPAddress.TryParse(unode.IPAddress, out var unodeIpAddr) ||
                                                    !ifd.IsOnSameSubnet(unodeIpAddr))
                                                {
                                                    // Unparsable or off-subnet addresses are only
                                                    // recorded, never identified.
                                                    _unconfiguredNodes.Add(new DiscoveredUnconfiguredNode(unode));
                                                }
                                                else
                                                {
                                                    var added = false;

                                                    // Try to identify the node at the address it reported.
                                                    if (CommsAddress.TryParse(unode.IPAddress, out var addr))
                                                    {
                                                        // Network settings reported by the unconfigured node
                                                        // are copied onto the address so they travel with
                                                        // the discovered node.
                                                        addr.MACAddress = unode.MACAddress;
                                                        addr.Netmask = unode.Netmask;
                                                        addr.Gateway = unode.Gateway;
                                                        addr.DhcpAcquired = unode.DHCPAquired;
                                                        addr.DhcpEnabled = unode.DHCPEnabled;

                                                        // SC200e's have a connection point for which the identify works.. so we need to know whether we are just talking to EMBRIDGE or a full device.
                                                        ECMPIdentifyResponse response;
                                                        T_RESPONSE_STATUS unodeIdentifyStatus = _commsUser.Identify(addr, new ECMPIdentifyRequest(new[] { T_IDENTIFY_ATTRIBUTE.SERIAL_NUMBER }), out response);

                                                        if (unodeIdentifyStatus == T_RESPONSE_STATUS.SUCCESS && response != null && response.Category == T_IDENTIFY_CATEGORY.OPTION_MODULE)
                                                        {
                                                            // this is the EMBRIDGE card rather than the drive at its slot 0 address. So don't update the address from our default .1 for slot 0. Try that.
                                                            addr = CommsAddress.CreateIPAddress(addr.NetIPAddress);
                                                            // The second identify result replaces the first; if
                                                            // it fails, the node falls through to the
                                                            // unconfigured list.
                                                            unodeIdentifyStatus = _commsUser.Identify(addr, new ECMPIdentifyRequest(new[] { T_IDENTIFY_ATTRIBUTE.SERIAL_NUMBER }), out response);
                                                        }

                                                        DiscoveredNode node = null;

                                                        if (unodeIdentifyStatus == T_RESPONSE_STATUS.SUCCESS && response.Category == T_IDENTIFY_CATEGORY.DRIVE)
                                                        {
                                                            // AddDiscoveredDrive returns null when its name
                                                            // identify fails, which also leaves the node
                                                            // unconfigured.
                                                            node = AddDiscoveredDrive(protocol, addr, response, unode);
                                                        }
                                                        else if (unodeIdentifyStatus == T_RESPONSE_STATUS.SUCCESS && response.Category == T_IDENTIFY_CATEGORY.CANOPEN_PROFILE)
                                                        {
                                                            var cdev = DiscoveredCANOpenDevice.CreateDevice(protocol, addr, response.CANopenProfileId);
                                                            node = cdev;
                                                            // Marked as discovered via DIP, with the address it
                                                            // answered on as its interface address and the
                                                            // unconfigured node's type name.
                                                            cdev.DiscoveredViaDIP = true;
                                                            cdev.InterfaceAddress = addr;
                                                            cdev.DiscoveryTypeName = unode.TypeName;

                                                            unodeIdentifyStatus = _commsUser.Identify(addr, new ECMPIdentifyRequest(new[] { T_IDENTIFY_ATTRIBUTE.DEVICE_NAME }), out response);
                                                            if (unodeIdentifyStatus == T_RESPONSE_STATUS.SUCCESS)
                                                            {
                                                                // Unlike the drive paths, the name is stored as
                                                                // returned, without trimming.
                                                                cdev.DeviceName = response.AttributeData;
                                                            }

                                                            var unodecom = unode as FenteVio.IUnconfiguredNode2;
                                                            if (unodecom != null)
                                                            {
                                                                cdev.DiscoveryAdapter = PhysicalAddressHelper.FromString(unodecom.DiscoveryAdapterMAC);
                                                                cdev.DeviceTypeIdentifier = (uint)unodecom.DeviceTypeId;
                                                                cdev.DeviceIdentifier = (uint)unodecom.DeviceId;
                                                            }
                                                        }

                                                        if (node != null)
                                                        {
                                                            added = true;
                                                            lock (explorer)
                                                            {
                                                                NewNodeDiscovered(node);
                                                            }
                                                        }
                                                    }

                                                    // Nodes not identified as a drive or CANopen device
                                                    // are kept as unconfigured.
                                                    if (!added) // didn't add a node.
                                                    {
                                                        _unconfiguredNodes.Add(new DiscoveredUnconfiguredNode(unode));
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    break;
                                default:
                                    throw new ArgumentOutOfRangeException();
                            }
                        }
                    }
                }
            }
            finally
            {
                // Runs after success, stop or any exception thrown above.
                _commsUser.Stop(true);
                // Restores only when a value was read and it differed from KN_PROTOCOL_CTMODTCP,
                // which is exactly when it was changed above.
                if (ctModTcpOnly.HasValue && ctModTcpOnly != FenteVio.enmKnProtocols.KN_PROTOCOL_CTMODTCP)
                {
                    parameters.Protocol = ctModTcpOnly.Value;
                    net.SetParameters(ref parameters);
                }
            }
        }

        private DiscoveredDrive AddDiscoveredDrive(Protocol protocol, CommsAddress commsAddress, ECMPIdentifyResponse response,  FenteVio.IUnconfiguredNode uc)
        {
            // Builds a drive from a serial identify response for an unconfigured node, but returns
            // it only if the DEVICE_NAME identify succeeds; otherwise null. The option module
            // whose interface MAC equals the node's MAC receives the node's DHCP flags and
            // identifiers and becomes the entry slot.
            DiscoveredDrive drive = new DiscoveredDrive(protocol, commsAddress);
            drive.DriveType = response.ProductType;
            drive.Derivative = response.DriveDerivative;
            drive.FactoryFitOptionID = response.OptionID;
            drive.SerialNumber = response.AttributeData;
            if (_commsUser.Identify(commsAddress, new ECMPIdentifyRequest(new[] { T_IDENTIFY_ATTRIBUTE.DEVICE_NAME }), out response) == T_RESPONSE_STATUS.SUCCESS)
            {
                if (response.AttributeData != null)
                {
                    drive.DriveName = response.AttributeData.Trim();
                }
                GetOptionInformation(commsAddress, drive);

                // MACs are compared with string Equals, so case and separators must match exactly
                // for the option to be found.
                if (string.IsNullOrEmpty(uc.MACAddress) == false)
                {
                    foreach (var opt in drive.OptionModules)
                    {
                        if (opt.InterfaceAddress != null && opt.InterfaceAddress.MACAddress != null && opt.InterfaceAddress.MACAddress.Equals(uc.MACAddress))
                        {
                            // Cast to DiscoveredOption to reach its DIP-related members; opt and
                            // newOpt refer to the same object.
                            var newOpt = (DiscoveredOption)opt;
                            opt.InterfaceAddress.DhcpAcquired = uc.DHCPAquired;
                            newOpt.InterfaceAddress.DhcpEnabled = uc.DHCPEnabled;
                            newOpt.DiscoveredViaDIP = true;
                            var unodecom = uc as FenteVio.IUnconfiguredNode2;
                            if (unodecom != null)
                            {
                                newOpt.DeviceTypeIdentifier = (uint)unodecom.DeviceTypeId;
                                newOpt.DeviceIdentifier = (uint)unodecom.DeviceId;
                            }
                            drive.EntrySlotNumber = opt.SlotID;
                            // Only the first matching option is updated and used as the entry
                            // slot.
                            break;
                        }
                    }
                }
                return drive;
            }
            return null;
        }

        /// <summary>
        /// Convert the MAC address that we have into the ECMP compliant format used by the interface card
        /// </summary>
        /// <param Name="physicalAddress">The Mac address</param>
        /// <returns></returns>
        internal static string GetFormattedPhysicalAddressString(PhysicalAddress physicalAddress)
        {
            // Each byte becomes two uppercase hex digits and a colon, and the final colon is
            // removed. Example: bytes 00 1A 2B 3C 4D 5E give 00:1A:2B:3C:4D:5E; an empty address
            // gives an empty string, which ExploreEthernet skips.
            StringBuilder sb = new StringBuilder();

            foreach(var c in physicalAddress.GetAddressBytes())
            {
                sb.AppendFormat("{0:X2}:", c);
            }
            if( sb.Length > 0 )
            {
                sb.Remove(sb.Length - 1, 1);
            }

            return sb.ToString();
        }

        private List<COMPort> RequiredComPorts()
        {
            // Explicit ports in the RTU arguments win; otherwise every port from ComPortHelper is
            // used with no baud rate, so all rates are tried on it. Returns null when there are no
            // RTU arguments at all.
            List<COMPort> result = null;
            NetworkExplorerRTUArguments rtuArguments = _arguments.RTUArguments;
            if (rtuArguments != null)
            {
                if (rtuArguments.ComPorts != null)
                {
                    result = rtuArguments.ComPorts;
                }
                else
                {
                    result = new List<COMPort>();
                    var comPortDetails = ComPortHelper.GetPorts();
                    foreach (var comPort in comPortDetails)
                    {
                        result.Add(new COMPort()
                        {
                            PortNumber = comPort.PortNumber
                        });
                    }
                }
            }
            return result;
        }

        private int GetMinRTUNode()
        {
            // Defaults to 1; a positive FromRTUNode is capped at 247 and then at ToRTUNode.
            // Example: From 300 and To 10 gives 247, then 10. A ToRTUNode of 0 lowers the result
            // to 0.
            var minRTUNode = 1;
            var rtuArguments = _arguments.RTUArguments;
            if (rtuArguments != null && rtuArguments.FromRTUNode > 0)
            {
                minRTUNode = rtuArguments.FromRTUNode;
                if( minRTUNode > 247)
                {
                    minRTUNode = 247;
                }
                if (minRTUNode > rtuArguments.ToRTUNode)
                {
                    minRTUNode = rtuArguments.ToRTUNode;
                }
            }

            return minRTUNode;
        }

        private int GetMaxRTUNode()
        {
            // Defaults to 5; a positive ToRTUNode is used, capped at 247. Example: To 400 gives
            // 247.
            var maxRTUNode = 5;
            var rtuArguments = _arguments.RTUArguments;
            if (rtuArguments != null && rtuArguments.ToRTUNode > 0)
            {
                maxRTUNode = rtuArguments.ToRTUNode;
                if (maxRTUNode > 247)
                {
                    maxRTUNode = 247;
                }
            }

            return maxRTUNode;
        }

        private bool GetOptionInformation(CommsAddress Address, DiscoveredDrive DriveNode, FenteVio.INode2 node2 = null)
        {
            // Fills DriveNode.OptionModules. Options in the explorer hierarchy, other than the
            // three excluded types, are added first and mark their slot as covered; slots 1 to 4
            // not covered are then read in one request from parameters 15.1, 16.1, 17.1 and 24.1,
            // and each non-zero value adds an option of that type. Returns false only when that
            // read fails or returns a different number of values.
            bool haveNode1Info = false;
            bool haveNode2Info = false;
            bool haveNode3Info = false;
            bool haveNode4Info = false;
            if (node2 != null)
            {
                foreach (FenteVio.INode2 opt in node2.Options)
                {
                    // Excluded types are skipped without marking their slot, so that slot is still
                    // read through parameters below.
                    if (opt.Type != FenteVio.enmNodeTypes.NodeGT8
                        && opt.Type != FenteVio.enmNodeTypes.NodeMissing
                        && opt.Type != FenteVio.enmNodeTypes.NodeCTSoftDrive)
                    {
                        if (opt.Slot == 1)
                        {
                            haveNode1Info = true;
                        }
                        else if (opt.Slot == 2)
                        {
                            haveNode2Info = true;
                        }
                        else if (opt.Slot == 3)
                        {
                            haveNode3Info = true;
                        }
                        else if (opt.Slot == 4)
                        {
                            haveNode4Info = true;
                        }

                        // The option address is the drive address cloned for the option's slot.
                        var optAddress = (CommsAddress)Address.Clone(opt.Slot);
                        bool isDiscoveredViaDip = false;
                        CommsAddress interfaceAddress = null;

                        // Old style explore gets no MAC address, only IP address, other are fine.
                        if (_commsUser.TheProtocol.Value == Protocol.T_PROTOCOL.ETHERNET && opt.MACAddress != string.Empty)
                        {
                            optAddress.MACAddress = opt.MACAddress;
                            optAddress.Netmask = opt.Netmask;
                            optAddress.Gateway = opt.Gateway;
                            optAddress.DhcpAcquired = opt.DHCPAquired;
                            optAddress.DhcpEnabled = opt.DHCPEnabled;
                            isDiscoveredViaDip = true; // This info discovered via DIP so allow other interfaces to update it.
                            interfaceAddress = (CommsAddress)optAddress.Clone(-1);
                        }
                        else if (IsEthernetNode((int)opt.Type))
                        {
                            // need to go look via ethernet (i.e. not using DIP discovery)
                            interfaceAddress = GetEthernetParameters(ref optAddress);
                        }
                        var optionNode = new DiscoveredOption(_commsUser.TheProtocol, optAddress, opt.Slot, (int)opt.Type);
                        optionNode.InterfaceAddress = interfaceAddress;
                        optionNode.DiscoveredViaDIP = isDiscoveredViaDip;
                        var optCom = opt as FenteVio.INode3;
                        if (optCom != null)
                        {
                            optionNode.DiscoveryAdapter = PhysicalAddressHelper.FromString(optCom.DiscoveryAdapterMAC);
                            optionNode.DeviceTypeIdentifier = (uint)optCom.DeviceTypeId;
                            optionNode.DeviceIdentifier = (uint)optCom.DeviceTypeId;
                            optionNode.DiscoveryTypeName = optCom.TypeName;
                        }
                        DriveNode.OptionModules.Add(optionNode);
                    }
                }
            }
            List<ParameterID> parameterRequest = new List<ParameterID>();
            if (!haveNode1Info)
            {
                parameterRequest.Add(new ParameterID(15, 1));
            }
            if (!haveNode2Info)
            {
                parameterRequest.Add(new ParameterID(16, 1));
            }
            if (!haveNode3Info)
            {
                parameterRequest.Add(new ParameterID(17, 1));
            }
            if (!haveNode4Info)
            {
                parameterRequest.Add(new ParameterID(24, 1));
            }
            // When all four slots were covered by the hierarchy, no parameter read is needed.
            if (parameterRequest.Count == 0)
            {
                return true;
            }
            if (_commsUser.Read(Address, new ECMPReadRequest(parameterRequest), out var response) == T_RESPONSE_STATUS.SUCCESS
                && response != null && response.ParameterValues.Count == parameterRequest.Count)
            {
                int i = 0;
                foreach (var pv in response.ParameterValues)
                {
                    var menu = parameterRequest[i++].Menu;
                    // Menus 15 to 17 map to slots 1 to 3 by subtracting 14, and menu 24 is slot 4.
                    // Example: with slots 1 and 3 covered, the request holds menus 16 and 24, and
                    // the two values come back as slots 2 and 4.
                    int slot = menu == 24 ? 4 : menu - 14; // Menu 24 for slot 4
                    // A failed read or a zero value means the slot holds no option.
                    if (pv.OK && pv.Value.UINTData != 0)
                    {
                        var optAddress = (CommsAddress)Address.Clone(slot);
                        CommsAddress interfaceAddress = null;
                        // The parameter value is also the option type ID tested by IsEthernetNode.
                        if (IsEthernetNode((int)pv.Value.UINTData))
                        {
                            interfaceAddress = GetEthernetParameters(ref optAddress);
                        }
                        var optionNode = new DiscoveredOption(_commsUser.TheProtocol, optAddress, slot, (int)pv.Value.UINTData);
                        optionNode.InterfaceAddress = interfaceAddress;
                        DriveNode.OptionModules.Add(optionNode);
                    }
                }
                return true;
            }
            return false;
        }

        private bool IsEthernetNode(int nodeId)
        {
            // True for the four option type numbers declared at the top of the class.
            return nodeId == TargetIdFFEthernet || nodeId == TargetIdMCi210 || nodeId == TargetIdSiEthernet || nodeId == TargetIdFFEthernetRR;
        }

        private bool IsECMPNode(FenteVio.enmNodeTypes nodeType)
        {
            // Node types the new-style Ethernet path identifies with ECMP; all others from the
            // hierarchy are ignored there.
            return nodeType == FenteVio.enmNodeTypes.NodeGT8
                || nodeType == FenteVio.enmNodeTypes.NodeEthernetFFM
                || nodeType == FenteVio.enmNodeTypes.NodeMCi200
                || nodeType == FenteVio.enmNodeTypes.NodeMCi210;
        }

        private CommsAddress GetEthernetParameters(ref CommsAddress address)
        {
            // Reads five parameters in one request at the option address and builds a new IP
            // address carrying netmask, gateway, DHCP flag and MAC. Returns null unless the read
            // succeeds with exactly five values; a single value that fails leaves its field at an
            // empty string or false.
            string ipAddress = "";
            string netmask = "";
            string gateway = "";
            string macAddress = "";
            bool dhcpEnabled = false;

            var parameters = new List<ParameterID>();
            // Order matters because results are read back by index: 0 netmask, 1 gateway, 2 DHCP
            // enable, 3 MAC, 4 IP address.
            parameters.Add(new ParameterID(2, 7));
            parameters.Add(new ParameterID(2, 8));
            parameters.Add(new ParameterID(2, 5));
            parameters.Add(new ParameterID(2, 11));
            parameters.Add(new ParameterID(0, 10));
            ECMPReadResponse pvs;
            if (_commsUser.Read(address, new ECMPReadRequest(parameters), out pvs) == T_RESPONSE_STATUS.SUCCESS && pvs != null && pvs.ParameterValues.Count == parameters.Count)
            {
                if (pvs.ParameterValues[0].Status == T_PARAMETER_ACCESS_STATUS.OK)
                {
                    netmask = new IPAddress(ByteManipulators.SwapByteOrder(pvs.ParameterValues[0].Value.UINTData)).ToString();
                }
                if (pvs.ParameterValues[1].Status == T_PARAMETER_ACCESS_STATUS.OK)
                {
                    gateway = new IPAddress(ByteManipulators.SwapByteOrder(pvs.ParameterValues[1].Value.UINTData)).ToString();
                }
                if (pvs.ParameterValues[2].Status == T_PARAMETER_ACCESS_STATUS.OK)
                {
                    // DHCP counts as enabled only for a value of exactly 1.
                    dhcpEnabled = pvs.ParameterValues[2].Value.UINTData == 1;
                }
                if (pvs.ParameterValues[3].Status == T_PARAMETER_ACCESS_STATUS.OK)
                {
                    // The MAC is the low six bytes of the 64-bit value, most significant first; on
                    // a little-endian machine BitConverter puts the lowest byte at index 0.
                    // Example: 0x00001A2B3C4D5E formats as 00:1A:2B:3C:4D:5E.
                    var bytes = BitConverter.GetBytes(pvs.ParameterValues[3].Value.UINT64Data);
                    macAddress = string.Format("{0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}", bytes[5], bytes[4], bytes[3], bytes[2], bytes[1], bytes[0]);
                }
                if (pvs.ParameterValues[4].Status == T_PARAMETER_ACCESS_STATUS.OK)
                {
                    uint uiIp;
                    // The IP may arrive as a signed or unsigned 32-bit value; the signed form is
                    // reinterpreted bit for bit as unsigned.
                    if (pvs.ParameterValues[4].Value.DataType == ParameterValue.T_PARAMETER_ACCESS_DATA.INT32_TYPE)
                    {
                        uiIp = (uint)pvs.ParameterValues[4].Value.INTData;
                    }
                    else
                    {
                        uiIp = pvs.ParameterValues[4].Value.UINTData;
                    }
                    ipAddress = new IPAddress(ByteManipulators.SwapByteOrder(uiIp)).ToString();
                }
                // If the IP read failed, CreateIPAddress receives an empty string.
                CommsAddress interfaceAddress = CommsAddress.CreateIPAddress(ipAddress);
                interfaceAddress.MACAddress = macAddress;
                interfaceAddress.Netmask = netmask;
                interfaceAddress.Gateway = gateway;
                interfaceAddress.DhcpEnabled = dhcpEnabled;
                return interfaceAddress;
            }
            return null;
        }

        private bool LookOnComPortAtBaudRate(int Port, BaudRate.T_BAUD_RATE BaudRate, CommsAddress Address)
        {
            // Restarts the shared user with an RTU protocol for this port and rate on every call,
            // then probes one address. Returns true only when the serial identify answers, after
            // the drive has been reported with its name, options and entry point.
            bool foundOne = false;
            var protocol = Protocol.RTUProtocol(Port, BaudRate);
            _commsUser.Go(protocol);
            IndicateLookingForNode(protocol, Address);
            ECMPIdentifyResponse idResp;
            if (_commsUser.Identify(Address, new ECMPIdentifyRequest(new[] { T_IDENTIFY_ATTRIBUTE.SERIAL_NUMBER }), out idResp) == T_RESPONSE_STATUS.SUCCESS)
            {
                var node = new DiscoveredDrive(protocol, Address);
                node.DriveType = idResp.ProductType;
                node.Derivative = idResp.DriveDerivative;
                node.FactoryFitOptionID = idResp.OptionID;
                node.SerialNumber = idResp.AttributeData;
                if (_commsUser.Identify(Address, new ECMPIdentifyRequest(new[] { T_IDENTIFY_ATTRIBUTE.DEVICE_NAME }), out idResp) == T_RESPONSE_STATUS.SUCCESS)
                {
                    if (idResp.AttributeData != null)
                    {
                        node.DriveName = idResp.AttributeData.Trim();
                    }
                }
                GetOptionInformation(Address, node);
                UpdateEntryPointInfo(node);
                NewNodeDiscovered(node);
                foundOne = true;
            }
            return foundOne;
        }

        private void ExploreRTU()
        {
            try
            {
                // Stops whatever protocol the shared user was running before the serial probing
                // starts.
                _commsUser.Stop(true);

                var comPorts = RequiredComPorts();
                var baudRates = new List<BaudRate.T_BAUD_RATE>();
                // Every defined baud rate, sorted by descending enum value so the highest value is
                // tried first.
                foreach (BaudRate.T_BAUD_RATE baudRate in Enum.GetValues(typeof(BaudRate.T_BAUD_RATE)))
                {
                    baudRates.Add(baudRate);
                }
                baudRates.Sort((b1, b2) => (int)b2 - (int)b1);
                var fromRTUNode = GetMinRTUNode();
                var toRTUNode = GetMaxRTUNode();
                foreach (var comPort in comPorts)
                {
                    List<BaudRate.T_BAUD_RATE> useBaudRates;
                    // A port with a fixed baud rate is probed at that rate only.
                    if (comPort.BaudRate.HasValue == false)
                    {
                        useBaudRates = baudRates;
                    }
                    else
                    {
                        useBaudRates = new List<BaudRate.T_BAUD_RATE>();
                        useBaudRates.Add(comPort.BaudRate.Value);
                    }
                    var foundOnPort = false;


                    foreach (var baudRate in useBaudRates)
                    {
                        // Every address in the range is probed at this rate, with the run flag
                        // checked before each probe. Example: addresses 1 to 5 at three rates give
                        // up to 15 probes on a port where nothing answers.
                        for (int rtuNode = fromRTUNode; rtuNode <= toRTUNode && _runCommanded; rtuNode++)
                        {
                            if (LookOnComPortAtBaudRate(comPort.PortNumber, baudRate, CommsAddress.CreateRTUAddress(rtuNode, 0, comPort.PortNumber)))
                            {
                                foundOnPort = true;
                            }
                        }
                        // Once any address answers at a rate, the remaining rates for this port
                        // are skipped; all addresses at that rate have still been probed.
                        if (foundOnPort)
                        {
                            break; // looking only for one node on a given port - not all nodes speaking at different baudrates on the port.
                        }
                        if (!_runCommanded)
                        {
                            break;
                        }
                    }
                    if (!_runCommanded)
                    {
                        break;
                    }
                }
            }
            finally
            {
                // Stops the user whether the scan completed, was stopped or threw.
                _commsUser.Stop(true);
            }
        }

        private void ExploreCustom()
        {
            // For each custom argument set with a registered engine, the engine explores and
            // returns candidate drives; each is identified over the shared user running that
            // custom protocol and then reported. Sets without an engine, or engines returning no
            // nodes, are skipped.
            foreach (var custom in _arguments.CustomArguments)
            {
                ICustomProtocolEngine engine = CustomProtocolManager.GetProtocolEngine(custom.ProtocolIdentifier);
                if (engine != null)
                {
                    var nodes = engine.Explore(custom);
                    if (nodes.Count > 0)
                    {
                        var protocol = Protocol.CustomProtocol(custom.ProtocolIdentifier);
                        _commsUser.Go(protocol);

                        foreach (var node in nodes)
                        {
                            CommsAddress address = node.Address;
                            IndicateLookingForNode(protocol, address);
                            // Serial data is applied only when identify succeeds with a non-null
                            // serial; the node is reported either way.
                            if (_commsUser.Identify(address, new ECMPIdentifyRequest(new[] { T_IDENTIFY_ATTRIBUTE.SERIAL_NUMBER }), out var resp) == T_RESPONSE_STATUS.SUCCESS
                                && resp.AttributeData != null)
                            {
                                node.DriveType = resp.ProductType;
                                node.Derivative = resp.DriveDerivative;
                                node.FactoryFitOptionID = resp.OptionID;
                                node.SerialNumber = resp.AttributeData;
                            }
                            if (_commsUser.Identify(address, new ECMPIdentifyRequest(new[] { T_IDENTIFY_ATTRIBUTE.DEVICE_NAME }), out resp) == T_RESPONSE_STATUS.SUCCESS && resp.AttributeData != null)
                            {
                                node.DriveName = resp.AttributeData.Trim();
                            }

                            GetOptionInformation(address, node);
                            // Reads parameter 0.31 at the address built with slot -1; on success
                            // its value becomes the entry slot and the node's own address its
                            // interface address.
                            var optionCheck = new CommsAddress(address, -1);
                            ECMPReadResponse parmResp;
                            if (_commsUser.Read(optionCheck, new ECMPReadRequest(0, 31), out parmResp) == T_RESPONSE_STATUS.SUCCESS)
                            {
                                node.EntrySlotNumber = (int)parmResp.ParameterValues[0].Value.UINTData;
                                node.InterfaceAddress = node.Address;
                            }

                            NewNodeDiscovered(node);
                        }

                        // The user is stopped only where it was started, that is, when the engine
                        // returned nodes.
                        _commsUser.Stop(true);
                    }
                }
            }
        }

        private void WorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the BackgroundWorker thread. Selected protocols are scanned in the fixed
            // order Ethernet, RTU, BLE, custom, each only while the run is still commanded, so a
            // Stop skips the remaining ones. An exception from a scan leaves this method early,
            // skipping later protocols and duplicate pruning; OnWorkerCompleted then resets the
            // flags.
            _isRunning = true;
            if (_runCommanded && _arguments.WhichProtocols.HasFlag(NetworkExplorerArguments.T_EXPLORE_FLAGS.ETHERNET))
            {
                // DiscoveryProtocolChanged runs on this worker thread, not through _context, so
                // its handlers run off the creating thread.
                OnDiscoveryProtocolChanged(new DiscoveryProtocolChangedEventArgs(Protocol.T_PROTOCOL.ETHERNET));

                ExploreEthernet();
            }

            if (_runCommanded && _arguments.WhichProtocols.HasFlag(NetworkExplorerArguments.T_EXPLORE_FLAGS.RTU))
            {
                OnDiscoveryProtocolChanged(new DiscoveryProtocolChangedEventArgs(Protocol.T_PROTOCOL.RTU));

                ExploreRTU();
            }

            if (_runCommanded && _arguments.WhichProtocols.HasFlag(NetworkExplorerArguments.T_EXPLORE_FLAGS.BLE))
            {
                OnDiscoveryProtocolChanged(new DiscoveryProtocolChangedEventArgs(Protocol.T_PROTOCOL.BLUETOOTH_LE));

                ExploreBLE();
            }

            if (_runCommanded && _arguments.WhichProtocols.HasFlag(NetworkExplorerArguments.T_EXPLORE_FLAGS.CUSTOM))
            {
                OnDiscoveryProtocolChanged(new DiscoveryProtocolChangedEventArgs(Protocol.T_PROTOCOL.CUSTOM));

                ExploreCustom();
            }

            // Leaves the shared user inactive, so a later DiscoverNode call starts it with its own
            // protocol and stops it again.
            _commsUser.Stop(true);

            // Pruning also runs after a stop, so drives sharing a serial are reduced to the first
            // one found before completion is reported.
            FindAndDeleteDuplicates();

            _isRunning = false;
        }

        private void FindAndDeleteDuplicates()
        {
            // For each serial group, index 0, the first drive added, stays and the rest are
            // removed from _drives; _drivesBySerial itself is left unchanged. Example: three
            // drives with one serial leave only the first in _drives.
            foreach (var serialNumber in _drivesBySerial)
            {
                if (serialNumber.Value.Count > 1)
                {
                    for (int i = 1; i < serialNumber.Value.Count; i++)
                    {
                        var node = serialNumber.Value[i];
                        _drives.Remove(node);
                    }
                }
            }
        }

        private void UpdateEntryPointInfo(DiscoveredDrive drive)
        {
            // Non-IP drives always enter at slot 0, with an RTU interface address built from their
            // primary address.
            if (!drive.Address.IsIPAddress)
            {
                drive.EntrySlotNumber = 0;
                drive.InterfaceAddress = CommsAddress.CreateRTUAddress(drive.Address.PrimaryAddressAsInteger);
                return;
            }

            // For IP drives, the entry slot is an option whose interface IP equals the drive IP; a
            // DIP-discovered match stops the search at once, otherwise the last match wins. With
            // no match EntrySlotNumber is left unchanged.
            int entrySlot = -1;
            foreach (var option in drive.OptionModules)
            {
                if (option.InterfaceAddress != null && option.InterfaceAddress.IsIPAddress && option.InterfaceAddress.NetIPAddress.Equals(drive.Address.NetIPAddress))
                {
                    entrySlot = option.SlotID;
                    if(option.DiscoveredViaDIP == true)
                    {
                        // Trust what we've discovered via DIP and stop looking.
                        break;
                    }
                }
            }

            if (entrySlot != -1)
            {
                drive.EntrySlotNumber = entrySlot;
            }
        }

        private bool IsC300PM(ECMPIdentifyResponse ecmpResponse)
        {
            // Matches only product family ORProductFamily together with derivative 3.
            return ecmpResponse.ProductType == ORProductFamily && ecmpResponse.DriveDerivative == 3;
        }

        private void OnDiscoveryProtocolChanged(DiscoveryProtocolChangedEventArgs e)
        {
            // Invoked synchronously on the calling thread.
            DiscoveryProtocolChanged?.Invoke(this, e);
        }
    }
}
