using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.Serialization;
using System.Collections.Generic;
using NLog;
using FenveZa.CommsServer;


namespace FenveZa.CommsServer
{
    /// <summary>
    /// Reads and writes the network configuration of drives.
    /// </summary>
    public class NodeConfiguration
    {
        /// <summary>
        /// Configures a network drive.
        /// </summary>
        /// <param name="interfaces">Network interfaces to use for sending.</param>
        /// <param name="nodeMACAddress">The MAC address of the drive to configure.</param>
        /// <param name="enableDHCP">Determines weather or not to set the drive to use static or DHCP IP address.</param>
        /// <param name="ipAddress">The IP address entered to change to.</param>
        /// <param name="netmask">The Netmask address entered to change to.</param>
        /// <param name="gateway">The Gateway address entered to change to.</param>
        /// <param name="groupID">The groupID to set the drivce to.</param>
        /// <param name="nodeID">The nodeID to set the drivce to.</param>
        public void ConfigureNode(IEnumerable<NetworkInterface> interfaces, PhysicalAddress nodeMACAddress, bool enableDHCP,
            IPAddress ipAddress, IPAddress netmask, IPAddress gateway, int groupID = 0, int nodeID = 0)
        {
            // Without credentials, empty strings are sent as username and password.
            ConfigureNode(interfaces, nodeMACAddress, String.Empty, String.Empty, enableDHCP, ipAddress, netmask, gateway, groupID, nodeID);
        }

        /// <summary>
        /// Configures a network drive.
        /// </summary>
        /// <param name="interfaces">Network interfaces to use for sending.</param>
        /// <param name="nodeMACAddress">The MAC address of the drive to configure.</param>
        /// <param name="username">The username to send.</param>
        /// <param name="password">The password to send.</param>
        /// <param name="enableDHCP">Determines weather or not to set the drive to use static or DHCP IP address.</param>
        /// <param name="ipAddress">The IP address entered to change to.</param>
        /// <param name="netmask">The Netmask address entered to change to.</param>
        /// <param name="gateway">The Gateway address entered to change to.</param>
        /// <param name="groupID">The groupID to set the drivce to.</param>
        /// <param name="nodeID">The nodeID to set the drivce to.</param>
        public void ConfigureNode(IEnumerable<NetworkInterface> interfaces, PhysicalAddress nodeMACAddress, string username, string password, bool enableDHCP,
            IPAddress ipAddress, IPAddress netmask, IPAddress gateway, int groupID = 0, int nodeID = 0)
        {
            // Only the MAC and the three addresses are required. A null username or password is
            // sent as an empty string.
            if (nodeMACAddress == null) throw new ArgumentNullException("nodeMACAddress");
            if (ipAddress == null) throw new ArgumentNullException("ipAddress");
            if (netmask == null) throw new ArgumentNullException("netmask");
            if (gateway == null) throw new ArgumentNullException("gateway");

            string macString = NetworkExplorer.GetFormattedPhysicalAddressString(nodeMACAddress);
            string ipAddressString = ipAddress.ToString();
            string netmaskString = netmask.ToString();
            string gatewayString = gateway.ToString();

            bool succeeded = false;

            int matchedInterfaces = 0;

            if (username == null)
            {
                username = String.Empty;
            }
            if (password == null)
            {
                password = String.Empty;
            }
            // A null interface list means every interface on the machine is tried.
            if (interfaces == null)
            {
                interfaces = NetworkInterface.GetAllNetworkInterfaces();
            }

            // One COM sender instance is reused for every interface tried.
            FenteVio.INodeConfiguration2 networkSender = new FenteVio.NodeConfiguration();
            foreach (var networkInterface in interfaces)
            {
                // Only interfaces that are up and not loopback are used. Each one counts as
                // matched even if its MAC turns out empty.
                if (networkInterface.OperationalStatus == OperationalStatus.Up &&
                    networkInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                {
                    matchedInterfaces++;
                    String networkInterfaceMACAddress = NetworkExplorer.GetFormattedPhysicalAddressString(networkInterface.GetPhysicalAddress());

                    // Skipped interfaces still count as matched. If every interface is skipped,
                    // the result is NodeConfigurationException, not NoNetworkException.
                    if (string.IsNullOrEmpty(networkInterfaceMACAddress))
                        continue;

                    // InfoFlags, CredentialsID and CredentialsPassCode are handled by the DCOM server
                    // and are not provided as arguments.
                    if (networkSender.ConfigureNodeEx(networkInterfaceMACAddress, macString, enableDHCP,
                                ipAddressString, netmaskString, gatewayString, groupID, nodeID, username, password))
                    {
                        // The first interface that succeeds ends the loop; later interfaces are
                        // not tried.
                        succeeded = true;
                        break;
                    }
                }
            }

            // No usable interface gives NoNetworkException. Usable interfaces that all failed give
            // NodeConfigurationException.
            if (matchedInterfaces == 0)
            {
                throw new NoNetworkException("No operational network interface specified");
            }
            else if (!succeeded)
            {
                throw new NodeConfigurationException(
                        string.Format("Failed to configure node '{0}'", macString));
            }
        }

        /// <summary>
        /// Gets the configuratoin of a network drive.
        /// </summary>
        /// <param name="interfaces">Network interfaces to use for sending.</param>
        /// <param name="nodeMACAddress">The MAC address of the drive to configure.</param>
        /// <param name="dhcpEnabled">Is the drive set to static or DHCP.</param>
        /// <param name="dhcpAcquired">If dhcpEnabled is enabled, this value determine if the dhcp server has granted the drive an ip address.</param>
        /// <param name="ipAddress">The ip address of the drive.</param>
        /// <param name="netmask">The netmask of the drive.</param>
        /// <param name="gateway">The gateway of the drive.</param>
        /// <param name="groupID">The group id of the drive.</param>
        /// <param name="nodeID">The node id of the drive.</param>
        public void GetNodeConfiguration(IEnumerable<NetworkInterface> interfaces, PhysicalAddress nodeMACAddress, out bool dhcpEnabled, out bool dhcpAcquired,
            out IPAddress ipAddress, out IPAddress netmask, out IPAddress gateway, out int groupID, out int nodeID)
        {
            if (nodeMACAddress == null) throw new ArgumentNullException("nodeMACAddress");

            int hModem = 0;
            // These outputs are overwritten by each attempt inside the loop.
            dhcpEnabled = false;
            dhcpAcquired = false;
            groupID = 0;
            nodeID = 0;

            if (interfaces == null)
            {
                interfaces = NetworkInterface.GetAllNetworkInterfaces();
            }

            string nodeMACAddressString = NetworkExplorer.GetFormattedPhysicalAddressString(nodeMACAddress);
            string inIpAddress = null;
            string inNetMask = null;
            string inDefaultGateway = null;
            string outVersionStr = null;

            bool suceeded = false;
            int matchedInterfaces = 0;

            FenteVio.INodeConfiguration networkSender = new FenteVio.NodeConfiguration();

            foreach (var networkInterface in interfaces)
            {
                if (networkInterface.OperationalStatus == OperationalStatus.Up &&
                    networkInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                {
                    matchedInterfaces++;
                    string networkInterfaceMACAddress = NetworkExplorer.GetFormattedPhysicalAddressString(networkInterface.GetPhysicalAddress());

                    if (string.IsNullOrEmpty(networkInterfaceMACAddress))
                        continue;

                    // On success the loop stops, so the out values hold the answer from this
                    // interface.
                    suceeded = networkSender.GetNodeConfiguration(networkInterfaceMACAddress, nodeMACAddressString, out hModem, out dhcpEnabled,
                        out dhcpAcquired, out inIpAddress, out inNetMask, out inDefaultGateway, out groupID, out nodeID, out outVersionStr);

                    if (suceeded) break;
                }
            }

            if (matchedInterfaces == 0)
            {
                throw new NoNetworkException("No operational network interface specified");
            }
            else if (suceeded == false)
            {
                throw new NodeConfigurationException(String.Format("Failed to retrieve configuration for node '{0}'", nodeMACAddressString));
            }

            // The strings are parsed only after a successful read. IPAddress.Parse throws if the
            // returned text is null or not a valid address.
            ipAddress = IPAddress.Parse(inIpAddress);
            gateway = IPAddress.Parse(inDefaultGateway);
            netmask = IPAddress.Parse(inNetMask);
        }
    }

    /// <summary>
    /// Thrown when no usable interface could configure or read the node.
    /// </summary>
    [Serializable]
    public class NodeConfigurationException : Exception
    {
        public NodeConfigurationException() : base() { }

        public NodeConfigurationException(string message) : base(message) { }

        public NodeConfigurationException(string message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// Serialization constructor, needed together with [Serializable] so the exception can
        /// cross serialization boundaries.
        /// </summary>
        protected NodeConfigurationException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context) { }
    }


    /// <summary>
    /// Thrown when none of the given interfaces is up and non-loopback.
    /// </summary>
    [Serializable]
    public class NoNetworkException : Exception
    {
        public NoNetworkException() : base() { }

        public NoNetworkException(string message) : base(message) { }

        public NoNetworkException(string message, Exception inner) : base(message, inner) { }

        protected NoNetworkException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context) { }
    }
}
