using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using FenveZa.CommsServer;
using CommsAddress = FenveZa.Connection.CommsAddress;
using System.ComponentModel.Composition;

using System.Windows.Threading;
namespace FenveZa.Services.Discovery.DeviceDiscoveryService
{
    /// <summary>
    /// Runs one device address change at a time on a background task, raising StatusChanged and
    /// then Completed from that task and not from the caller's thread.
    /// </summary>
    [Export(typeof(IEthernetAddressUpdater))]
    public class EthernetAddressUpdater : IEthernetAddressUpdater
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Initializes a new instance of the <see cref="EthernetAddressUpdater"/> class.
        /// </summary>
        public EthernetAddressUpdater()
        {
            // Defaults: 1 s reinit grace for static addresses, 5 s for DHCP, plus 5 s for the
            // device to answer.
            ResponseTimeout = TimeSpan.FromMilliseconds(5000.0);
            ReinitWaitTimeStatic = TimeSpan.FromMilliseconds(1000.0);
            ReinitWaitTimeDhcp = TimeSpan.FromMilliseconds(5000.0);
        }

        /// <summary>
        /// Changes the out going ethernet address of the top level management PC
        /// to an address suitable for allowing communication with the device
        /// </summary>
        /// <param name="options">How and how much the management PC ethernet address will be changed</param>
        /// <param name="pcInterface">The network interface on the management PC to which the new address should be assigned. Can be null in which case the CtConfig MIB will still be used to set the new address on all PC interfaces.</param>
        /// <param name="deviceMacAddress">the MAC address of the device for which the IP address is being changed</param>
        /// <param name="dhcpEnable">Enable DHCP on the device</param>
        /// <param name="newAddress">Address for the device</param>
        /// <param name="newNetmask">Subnet mask for the device if DHCP is not used</param>
        /// <param name="newGateway">gateway address for the device if DHCP is not used</param>
        /// <returns></returns>
        public bool UpdateAddress(AddressUpdateOptions options,
                                  NetworkInterface pcInterface,
                                  PhysicalAddress deviceMacAddress,
                                  bool dhcpEnable,
                                  IPAddress newAddress,
                                  IPAddress newNetmask,
                                  IPAddress newGateway)
        {
            // This check only allows a start when the status reads Idle; the status is set here,
            // by each status change raised from the task, and back to Idle if the task fails.
            if (_status != AddressUpdateStatus.Idle)
                return false;
            _status = AddressUpdateStatus.Starting;

            var args = new TaskArgs();

            // copy all of the arguments before we start the thread so that
            // they don't get changed on us half-way through
            args.options = options;
            // TaskArgs is a struct, so the task gets its own copy of these fields; referenced
            // objects such as the interface are shared.
            args.pcInterface = pcInterface;
            args.deviceMacAddress = deviceMacAddress;
            args.dhcpEnable = dhcpEnable;
            args.newAddress = newAddress;
            args.newNetmask = newNetmask;
            args.newGateway = newGateway;

            // Returns at once; the outcome arrives only through the Completed event.
            Task.Factory.StartNew(() => this.DoUpdateTask(args))
                .ContinueWith(t => _status = AddressUpdateStatus.Idle, TaskContinuationOptions.OnlyOnFaulted);

            return true;
        }


        /// <summary>
        /// Reads the node's IP settings back from the device into its discovered record.
        /// Returns false when the device cannot be read.
        /// </summary>
        public bool RefreshDiscoveredNodeAddress(IDiscoveredAndMonitoredDrive drive)
        {
            DiscoveredDrive node = drive.CommsDiscoveredDrive;
            try
            {
                bool dhcpEnable, dhcpAcquired; IPAddress address, netmask, gateway; int groupId, nodeId;
                _configurer.GetNodeConfiguration(
                    new NetworkInterface[] { drive.PcNetworkInterface.Interface },
                    PhysicalAddress.Parse(node.Address.MACAddress.Replace(":", "-").ToUpperInvariant()),
                    out dhcpEnable, out dhcpAcquired, out address, out netmask, out gateway, out groupId, out nodeId);

                var ca = FenveZa.Connection.CommsAddress.CreateIPAddressWithOption(address.ToString(), node.Address.OptionAddressAsInteger);
                ca.DhcpAcquired = dhcpAcquired;
                ca.DhcpEnabled = dhcpEnable;
                ca.Netmask = netmask.ToString();
                ca.Gateway = gateway.ToString();
                ca.MACAddress = node.Address.MACAddress;
                node.Address = ca;
                drive.Refresh();
                return true;
            }
            catch (NodeConfigurationException) { }
            catch (NoNetworkException) { }
            return false;
        }

        public TimeSpan ReinitWaitTimeStatic { get; set; }

        public TimeSpan ReinitWaitTimeDhcp { get; set; }

        public TimeSpan ResponseTimeout { get; set; }

        public event EventHandler<AddressUpdateStatusChangedEventArgs> StatusChanged;

        public event EventHandler<AddressUpdateCompletedEventArgs> Completed;

        private struct TaskArgs
        {
            public AddressUpdateOptions options;
            public NetworkInterface pcInterface;
            public PhysicalAddress deviceMacAddress;
            public bool dhcpEnable;
            public IPAddress newAddress;
            public IPAddress newNetmask;
            public IPAddress newGateway;
        }

        AddressUpdateStatus _status;

        readonly NodeConfiguration _configurer = new NodeConfiguration();


        public IPStatus Ping(IPAddress address, int timeoutMs)
        {
            Log.Info("Pinging address {0}...", address);

            IPStatus status = IPStatus.Unknown;
            try
            {
                var p = new Ping();
                var r = p.Send(address, timeoutMs);

                if (r != null)
                {
                    Log.Info("Ping response: Status={0}, RTT={1}", r.Status, r.RoundtripTime);
                    status = r.Status;
                }
            }
            catch (PingException e)
            {
                // Only Win32 errors are mapped; any other failure, or an unlisted code, gives
                // IPStatus.Unknown.
                if (e.InnerException is System.ComponentModel.Win32Exception)
                {
                    var win32Ex = (System.ComponentModel.Win32Exception)e.InnerException;
                    var win32Err = win32Ex.NativeErrorCode;

                    Log.Info("Ping failed. Win32Err={0}", win32Err);

                    // Convert the Win32 network error code into the sort of
                    // IPStatus code we would have got if the ping call had succeeded
                    switch (win32Err)
                    {
                        // Translated so callers see the same status a completed ping would report.
                        case 1231:
                            status = IPStatus.DestinationUnreachable;
                            break;
                    }
                }
            }
            catch (Exception)
            {
                status = IPStatus.Unknown;
            }

            return status;
        }

        public bool CtCommsPing(IPAddress address, int timeoutMs)
        {
            using (var c = new PollingCommsUser())
            {
                c.Go(Protocol.EthernetProtocol());	// connect up to Service

                var r = new ECMPIdentifyRequest();
                r.Attributes.Add(T_IDENTIFY_ATTRIBUTE.tiaGetUniqueID);
                var timeout = DateTime.Now.AddMilliseconds(timeoutMs);
                object o;
                T_RESPONSE_STATUS responseStatus;

                // Resends the identify request after each timeout response until the deadline; any
                // other response status ends the loop.
                do
                {
                    // Create comms address and setup request's destination address 
                    CommsAddress commsAddress = CommsAddress.CreateIPAddress(address.ToString());

                    // Send request
                    c.Identify(commsAddress, r);

                    // Wait for response
                    while (!c.ResponseWaiting(out o, out responseStatus))
                    {
                        try
                        {
                            // Pumping the current thread's dispatcher at background priority lets
                            // queued work run while waiting; any exception from it is swallowed.
                            System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
                            Thread.Sleep(50);
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                }
                while (responseStatus == T_RESPONSE_STATUS.rsStatusTimeout && DateTime.Now < timeout);
                // True when the drive answered the identify request.
                return (responseStatus == T_RESPONSE_STATUS.rsSuccess);
            }
        }

        void RaiseStatusChanged(PhysicalAddress deviceMac, AddressUpdateStatus status)
        {
            _status = status;
            var h = StatusChanged;
            if (h != null)
            {
                h(this, new AddressUpdateStatusChangedEventArgs 
                                        { DeviceMacAddress = deviceMac, Status = status });
            }
        }


        // this is the actual thread on which we spend time updating the address
        // we don't want to do all this work on the UI thread as there is a 5s
        // sleep involved which causes a noticeable delay in redrawing the UI
        void DoUpdateTask(TaskArgs args)
        {
            Log.Info("Updating address for device on MAC {0}", args.deviceMacAddress);

            AddressUpdateResult result = AddressUpdateResult.Success;
            IPStatus pingStatus = IPStatus.Unknown;

            RaiseStatusChanged(args.deviceMacAddress, AddressUpdateStatus.Starting);

            // handling a null interface is easier than amending comms server's node config object
            System.Collections.Generic.List<NetworkInterface> elements = null;
            if(args.pcInterface != null)
                elements = new System.Collections.Generic.List<NetworkInterface>(){args.pcInterface};

            _configurer.ConfigureNode(elements, args.deviceMacAddress, args.dhcpEnable,
                    args.newAddress, args.newNetmask, args.newGateway);


            // check we actually meant to do the address change
            if (args.options != AddressUpdateOptions.DontChangePcIpAddress)
            {
                if (args.options == AddressUpdateOptions.DontRestorePcIpAddress)
                {
                    RaiseStatusChanged(args.deviceMacAddress, 
                        AddressUpdateStatus.WaitingForReinit);

                    // The wait length follows the device's addressing mode, because DHCP needs
                    // longer to get an address.
                    Thread.Sleep(args.dhcpEnable ? ReinitWaitTimeDhcp : ReinitWaitTimeStatic);
                }
                else
                {
                    // we have done the address change and now we want to put it back

                    Log.Info("Waiting for response...");
                    // note that we haven't succeeded yet, but we need to
                    // set result to something in case the ping fails
                    result = AddressUpdateResult.FailedTimeout;

                    RaiseStatusChanged(args.deviceMacAddress, 
                        AddressUpdateStatus.WaitingForReinitAndResponse);

                    // first, a grace period while the device updates it's address
                    var gracePeriodMS = args.dhcpEnable ? 
                                    ReinitWaitTimeDhcp.TotalMilliseconds : 
                                    ReinitWaitTimeStatic.TotalMilliseconds;


                    // now the ping will take us to our timeout
                    var timeoutMS = gracePeriodMS + ResponseTimeout.TotalMilliseconds;

                    pingStatus = Ping(args.newAddress, (int)timeoutMS);

                    if (pingStatus == IPStatus.Success)
                        result = AddressUpdateResult.Success;
                }
            }

            // Idle is raised before Completed, so handlers of Completed can start a new update
            // straight away.
            RaiseStatusChanged(args.deviceMacAddress, 
                    AddressUpdateStatus.Idle);

            // all done, lets tell whoever we need to
            var h = Completed;
            if (h != null)
            {
                h(this, new AddressUpdateCompletedEventArgs
                                                    { DeviceMacAddress = args.deviceMacAddress,
                                                       Result = result,
                                                       PingStatus = pingStatus });
            }
        }
    }
}
