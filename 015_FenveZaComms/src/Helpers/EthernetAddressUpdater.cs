using FenveZa.Comms.Discovery;
using FenveZa.CommsServer;
using FenveZa.Connection;
using Network;
using Protocol = FenveZa.CommsServer.Protocol;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace FenveZa.Comms.Helpers
{
    /// <summary>
    /// Event raised when address update status has changed
    /// </summary>
    public class AddressUpdateStatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Device to which status is refering
        /// </summary>
        public PhysicalAddress DeviceMacAddress { get; set; }

        /// <summary>
        /// New status of address update
        /// </summary>
        public AddressUpdateStatus Status { get; set; }
    }

    /// <summary>
    /// Event raised when an address update has completed
    /// </summary>
    public class AddressUpdateCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// Device to which update was applied
        /// </summary>
        public PhysicalAddress DeviceMacAddress { get; set; }

        /// <summary>
        /// Result (e.g. success or failure) of address update.
        /// </summary>
        public AddressUpdateResult Result { get; set; }

        /// <summary>
        /// After updating the address, Ping is performed to check the new address.
        /// </summary>
        public IPStatus PingStatus { get; set; }
    }

    /// <summary>
    /// Performs updates of the Ethernet address of a device.
    /// </summary>
    public class EthernetAddressUpdater
    {
        /// <summary>
        /// The only state checked before starting an update.
        /// </summary>
        private AddressUpdateStatus _status = AddressUpdateStatus.Idle;

        /// <summary>
        /// Default amount of time to wait for a ping response when performing an address update.
        /// </summary>
        private const int PingTimeout = 200; // ms

        /// <summary>
        /// Utility to configure node address
        /// </summary>
        private readonly NodeConfiguration _configurer = new NodeConfiguration();

        public EthernetAddressUpdater()
        {
            // defaults
            ResponseTimeout = TimeSpan.FromMilliseconds(5000);
            ReinitWaitTimeStatic = TimeSpan.FromMilliseconds(1000);
            ReinitWaitTimeDhcp = TimeSpan.FromMilliseconds(5000);
        }

        struct TaskArgs
        {
            public AddressUpdateOptions options;
            public NetworkInterface pcInterface;
            public PhysicalAddress deviceMacAddress;
            public bool dhcpEnable;
            public IPAddress newAddress;
            public IPAddress newNetmask;
            public IPAddress newGateway;
        }

        /// <summary>
        /// Update address on a device with the given MAC address, on the given network
        /// interface, with the settings provided.
        /// </summary>
        public bool UpdateAddress(
                    AddressUpdateOptions options,
                    NetworkInterface pcInterface,
                    PhysicalAddress deviceMacAddress, 
                    bool dhcpEnable, 
                    IPAddress newAddress,
                    IPAddress newNetmask,
                    IPAddress newGateway)
        {
            // Only Idle accepts a request, but nothing in this class sets _status, so this guard
            // never rejects anything and overlapping updates are possible.
            if (_status != AddressUpdateStatus.Idle) return false;

            TaskArgs args = new TaskArgs()
            {
                options = options,
                pcInterface = pcInterface,
                deviceMacAddress = deviceMacAddress,
                dhcpEnable = dhcpEnable,
                newAddress = newAddress,
                newNetmask = newNetmask,
                newGateway = newGateway
            };

            // Queue async process
            Task.Factory.StartNew(() => DoUpdateTask(args));

            return true;
        }

        /// <summary>
        /// How long to wait after reception of the address settings request before reinitialising
        /// the node (effective for static and Auto-IP addressing.)
        /// </summary>
        public TimeSpan ReinitWaitTimeStatic { get; set; }

        /// <summary>
        /// How long to wait after reception of the address settings request before reinitialising
        /// the node (effective for DHCP addressing.)
        /// </summary>
        public TimeSpan ReinitWaitTimeDhcp { get; set; }

        /// <summary>
        /// Return a value indicating whether the LCI ECMP 'ping' should be used, or whether
        /// the native ICMP/IP 'ping' should be used. The ICMP/IP ping is offered in Visual Runtime to 
        /// support drive types which don't support the ECMP ping or firmware which doesn't support the ECMP Identify request.
        /// </summary>
        public bool UseEcmpPing { get; set; }

        /// <summary>
        /// Used for ECMP Ping and ICMP Ping - the maximum amount of time to wait after recompiting
        /// address to node, before giving up and failing the update.
        /// </summary>
        public TimeSpan ResponseTimeout { get; set; }

        /// <summary>
        /// Device status has changed - for example from idle to performing update
        /// </summary>
        public event EventHandler<AddressUpdateStatusChangedEventArgs> StatusChanged;

        /// <summary>
        /// The entire address update process has completed - and result is reported.
        /// </summary>
        public event EventHandler<AddressUpdateCompletedEventArgs> Completed;

        /// <summary>
        /// Perform a PING to a given address.
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <returns></returns>
        public IPStatus Ping(IPAddress address, int timeoutMs, IPAddress adapterAddress = null)
        {
            IPStatus status = IPStatus.Unknown;

            try
            {
                // Binding to the adapter address needs IcmpEcho; without it, or with no adapter,
                // the managed Ping picks its own route.
                if (adapterAddress != null && IcmpEcho.IsSupported)
                {
                    // Ping using interface
                    var result = IcmpEcho.Send(address, adapterAddress, timeoutMs, null, null);
                    status = result.Status;
                }
                else
                {
                    // For some reason, if the ping fails only because the device is on a different network
                    // we still get a Unreachable response from the station - when we should get a timeout response.
                    var ping = new Ping();
                    var result = ping.Send(address, timeoutMs);
                    if (result != null)
                    {
                        status = result.Status;
                    }
                }                
            }
            catch (System.Net.NetworkInformation.PingException ex)
            {
                System.ComponentModel.Win32Exception inner = ex.InnerException as System.ComponentModel.Win32Exception;
                if (inner != null)
                {
                    // Device may not be listed in ARP table, due to IPMR filtering... this is handled properly by the 
                    // ECMP version of the ping, so for the icmp version we should handle native error 1231...
                    const int WSAENETUNREACH = 1231;
                    // Only this native code is turned into a status; any other PingException
                    // leaves Unknown.
                    if (inner.NativeErrorCode == WSAENETUNREACH)
                    {
                        // Device is sending an ICMP 'destination unreachable', which means it has been physically disconnected
                        // (and is reachable from another network) OR that the device is powered off.
                        status = IPStatus.DestinationUnreachable; 
                    }
                }
            }

            catch (Exception)
            {
                status = IPStatus.Unknown;
            }

            return status;
        }

        /// <summary>
        /// Ping using Comms Ping.
        /// </summary>
        public bool CtCommsPing(IPAddress address, int timeoutMs)
        {
            using (var pcu = new PollingCommsUser())
            {
                pcu.Go(Protocol.EthernetProtocol());
                
                // Do ECMP identify request - we just need a basic response (we let the first attribute stay)
                var request = new ECMPIdentifyRequest();
                request.Attributes.Add(T_IDENTIFY_ATTRIBUTE.ELECTRONIC_IDENTIFICATION_NUMBER);

                T_RESPONSE_STATUS status = T_RESPONSE_STATUS.NO_RESPONSE; object response;
                CommsAddress commsAddr = CommsAddress.CreateIPAddress(address.ToString());

                // Checked only after each reply, so one slow Identify can run past timeoutMs.
                DateTime timeoutAt = DateTime.Now.AddMilliseconds(timeoutMs);
                do
                {
                    // A send error ends the loop with status NO_RESPONSE, giving false.
                    if (pcu.Identify(commsAddr, request) != T_STATUS.E_NO_ERROR) break;
                    WaitForResponse(pcu, out response, out status);
                } while ((status == T_RESPONSE_STATUS.PENDING_RESPONSE) && (DateTime.Now < timeoutAt));

                return (status == T_RESPONSE_STATUS.SUCCESS);
            }        
        }

        /// <summary>
        /// Save variable settings to the drive's NV memory.
        /// </summary>
        public bool DoNVSave(IPAddress address)
        {
            bool ok = false;
            using (var pcu = new PollingCommsUser())
            {
                pcu.Go(Protocol.EthernetProtocol());

                // Do ECMP identify request - we just need a basic response (we let the first attribute stay)
                var request = new ECMPIdentifyRequest();
                request.Attributes.Add(T_IDENTIFY_ATTRIBUTE.ELECTRONIC_IDENTIFICATION_NUMBER);

                object response;
                T_RESPONSE_STATUS status;
                // Unlike CtCommsPing this builds the address with option 0 directly.
                CommsAddress commsAddr = new CommsAddress(address, 0);

                if (pcu.Identify(commsAddr, request) != T_STATUS.E_NO_ERROR) { return false; }
                WaitForResponse(pcu, out response, out status);

                if (status == T_RESPONSE_STATUS.SUCCESS)
                {
                    var identify = response as ECMPIdentifyResponse;
                    if (identify != null && identify.Category == T_IDENTIFY_CATEGORY.DRIVE)
                    {
                        // Only product types 0, 1 and 3 get the save; other drives return false
                        // without writing.
                        if (identify.ProductType == 0 || identify.ProductType == 1 || identify.ProductType == 3)
                        {
                            // The write must succeed before the product reset; the reset is what
                            // completes the save, and ok is true only when both answer SUCCESS.
                            if (pcu.Write(commsAddr, new ECMPWriteRequest(0, 0, 1001, 0)) == T_STATUS.E_NO_ERROR)
                            {
                                WaitForResponse(pcu, out response, out status);
                                if (status == T_RESPONSE_STATUS.SUCCESS
                                    && pcu.Reset(commsAddr, new ECMPResetRequest(ResetType.ProductReset)) == T_STATUS.E_NO_ERROR)
                                {
                                    WaitForResponse(pcu, out response, out status);
                                    ok = (status == T_RESPONSE_STATUS.SUCCESS);
                                }
                            }
                        }
                    }
                }
            }

            return ok;
        }

        /// <summary>
        /// Wait for response from the PCU.
        /// </summary>
        /// <param name="pcu"></param>
        /// <param name="resp"></param>
        /// <param name="status"></param>
        void WaitForResponse(PollingCommsUser pcu, out object resp, out T_RESPONSE_STATUS status)
        {
            // Polls every 50 ms with no timeout, so a response that never arrives blocks forever.
            while (!pcu.ResponseWaiting(out resp, out status))
            {
                try
                {
                    // Pumping the current dispatcher at Background priority lets queued UI work
                    // run while this waits on a UI thread.
                    Dispatcher.CurrentDispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background,
                        delegate () { });
                    Thread.Sleep(50);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Copying the delegate first avoids a race with a handler unsubscribing between the check
        /// and the call.
        /// </summary>
        void RaiseStatusChanged(PhysicalAddress deviceMac, AddressUpdateStatus status)
        {
            var evnt = StatusChanged;
            if (evnt != null)
            {
                evnt(this, new AddressUpdateStatusChangedEventArgs()
                    {
                        DeviceMacAddress = deviceMac,
                        Status = status
                    });
            }
        }

        void DoUpdateTask(TaskArgs args)
        {
            AddressUpdateResult result = AddressUpdateResult.Ok;
            IPStatus fLastPingStatus = IPStatus.Unknown;

            RaiseStatusChanged(args.deviceMacAddress, AddressUpdateStatus.Updating);

            // A null list is passed on when no interface is given, leaving interface choice to
            // NodeConfiguration.
            List<NetworkInterface> fList = null;

            if (args.pcInterface != null)
            {
                fList = new List<NetworkInterface>() { args.pcInterface };
            }

            try
            {
                // Any exception becomes RequestFailed and every wait and ping is skipped.
                _configurer.ConfigureNode(fList, args.deviceMacAddress, args.dhcpEnable, args.newAddress, args.newNetmask, args.newGateway, 0, 0);
            }
            catch (Exception)
            {
                result = AddressUpdateResult.RequestFailed;
            }

            // Wait for updated address result so it can be checked (if requested)
            if (result == AddressUpdateResult.Ok
                && args.options != AddressUpdateOptions.UpdateOnly)
            {
                if (args.options == AddressUpdateOptions.UpdateAndWait)
                {
                    RaiseStatusChanged(args.deviceMacAddress, AddressUpdateStatus.Waiting);
                    // UpdateAndWait only sleeps the static wait; it never pings, so the result
                    // stays Ok.
                    Thread.Sleep(this.ReinitWaitTimeStatic);
                }
                else
                {
                    // Wait for updated address result so it can be checked (if requested)
                    if (args.dhcpEnable)
                    {
                        // For DHCP devices, we need to wait until the DHCP acquisition is obtained,
                        // so that we know what the new address is.
                        bool fDhcpAcquired = false;
                        bool fDhcpEnabled = false;
                        int port, optionid;
                        // Example: with the default 5000 ms and a 200 ms sleep per pass, about 25
                        // polls are made before giving up.
                        DateTime timeoutAt = DateTime.Now.AddMilliseconds(this.ReinitWaitTimeDhcp.TotalMilliseconds);

                        RaiseStatusChanged(args.deviceMacAddress, AddressUpdateStatus.WaitingDhcpAcquire);
                        do
                        {
                            try
                            {
                                _configurer.GetNodeConfiguration(
                                    fList,
                                    args.deviceMacAddress,
                                    out fDhcpAcquired, out fDhcpEnabled,
                                    out args.newAddress, out args.newNetmask, out args.newGateway, out port, out optionid);
                            }
                            catch
                            {
                                // A failed read counts as DHCP not enabled for this pass and the
                                // loop keeps polling.
                                fDhcpEnabled = false;
                            }

                            // Wait to avoid polling for address needlessly
                            Thread.Sleep(PingTimeout);

                            // Break out early if we got a new address
                            if (fDhcpEnabled)
                            {
                                if (!args.newAddress.Equals(IPAddress.Any))
                                {
                                    break;
                                }
                            }

                        } while (DateTime.Now < timeoutAt);

                        if (!fDhcpEnabled || args.newAddress.Equals(IPAddress.Any))
                        {
                            result = AddressUpdateResult.DhcpNotAcquired;
                        }
                    }

                    // Now Ping the device
                    if (result == AddressUpdateResult.Ok)
                    {
                        RaiseStatusChanged(args.deviceMacAddress, AddressUpdateStatus.Checking);

                        // Starts as TimedOut so the loop below runs until a ping succeeds.
                        result = AddressUpdateResult.TimedOut;
                        // The starting point is the wait time, this gives the device enough time to initialise with it's new settings
                        double totalPingTime = ReinitWaitTimeStatic.TotalMilliseconds + ResponseTimeout.TotalMilliseconds;
                        if (!UseEcmpPing)
                        {
                            IPAddress selectAddress = null;
                            if (args.pcInterface != null)
                            {
                                // First throws if the interface has no IPv4 address; that
                                // exception is not caught here and ends the task before Completed.
                                selectAddress = args.pcInterface.GetIPProperties().UnicastAddresses
                                    .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                                    .Select(b => b.Address).First();
                            }

                            DateTime timeoutAt = DateTime.Now.AddMilliseconds(totalPingTime);

                            do
                            {
                                fLastPingStatus = Ping(args.newAddress, PingTimeout, selectAddress);
 
                                // Note that due to MARVEL ARP tables, any ICMP may be delivered multiple times and 
                                // we can get back lots of Unreachable responses to our broadcast - we only want to know
                                // if the physical device responds, hence we need to wait for 'success'.
                                if (fLastPingStatus == IPStatus.Success)
                                {
                                    result = AddressUpdateResult.Ok;
                                }

                            } while ((result == AddressUpdateResult.TimedOut) && (DateTime.Now < timeoutAt));
                        }
                        else
                        {
                            // Ethernet addressing does not require an immediate ECMP Ping - which may result the drive being 'unreachable'
                            // because of the MAC filtering - that is because the option ethernet module supports this addressing - so there
                            // is no point in waiting for the timeout. However ECMP Ping should still be successful, if an excessive number of initialising
                            // frames have been received the drive may in fact become stuck in the 'Init' state and we won't get a reply, hence we still to go
                            // through the motions. 
                            if (CtCommsPing(args.newAddress, (int)totalPingTime))
                            {
                                result = AddressUpdateResult.Ok;
                            }
                            else
                            {
                                // Failed to verify address with ECMP ping, perform ICMP/IP ping 
                                // so that we get an exact value for the reason why the ping failed, for debugging purposes.
                                fLastPingStatus = Ping(args.newAddress, PingTimeout);
                            }
                        }
                    }
                }
            }

            // Idle is always raised before Completed, even on failure.
            RaiseStatusChanged(args.deviceMacAddress, AddressUpdateStatus.Idle);

            if (Completed != null)
            {
                Completed(this, new AddressUpdateCompletedEventArgs() { DeviceMacAddress = args.deviceMacAddress, Result = result, PingStatus = fLastPingStatus });
            }
        }

        public bool RefreshDiscoveredNodeAddress(NetworkScanDevice device)
        {
            bool dhcpEnable, dhcpAcquired; IPAddress address, netmask, gateway;
            DiscoveredNode node = device.CommsDiscoveredNode;
            int port, optionId;
            try
            {
                _configurer.GetNodeConfiguration(
                    new NetworkInterface[] { device.PcNetworkInterface.Interface },
                    device.MacAddress,
                    out dhcpEnable, out dhcpAcquired,
                    out address, out netmask, out gateway, out port, out optionId);

                // The option address is kept from the device, since only IP settings are read
                // back.
                CommsAddress ca = CommsAddress.CreateIPAddressWithOption(address.ToString(), device.Address.OptionAddressAsInteger);
                ca.DhcpAcquired = dhcpAcquired;
                ca.DhcpEnabled = dhcpEnable;
                ca.Netmask = netmask.ToString();
                ca.Gateway = gateway.ToString();
                ca.MACAddress = node.Address.MACAddress;
                node.Address = ca;
                device.Refresh();
                return true;
            }
            catch (NodeConfigurationException) { }
            return false;
        }
    }
}
