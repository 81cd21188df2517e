using System;
using System.Net;
using System.Net.NetworkInformation;
using FenveZa.Connection;
using FenveZa.Core;


namespace FenveZa.Services.Discovery
{
    /// <summary>
    /// Changes a drive's IP settings and reports progress through StatusChanged and the result
    /// through Completed.
    /// </summary>
    public interface IEthernetAddressUpdater
    {
        /// <summary>
        /// Requests a Change of Ip via a broadcast message, UDP or Tcp transport.
        /// OR
        /// Requests a Change of Gateway over Tcp only
        /// </summary>
        /// <remarks>NOTE: This requests an update through the drive's "AssignmentMode.", It is
        /// important to note that repeated change requests for IP/Gateway etc can result in irreversible settings in drives.
        /// For IP changes use the Static Assignment Mode first followed by the DHCP.</remarks>
        /// <param name="newAddress">The IP address to assign.</param>
        bool UpdateAddress(AddressUpdateOptions options, NetworkInterface pcInterface, PhysicalAddress deviceMacAddress, bool dhcpEnable, IPAddress newAddress, IPAddress newNetmask, IPAddress newGateway);

        bool RefreshDiscoveredNodeAddress(IDiscoveredAndMonitoredDrive drive);

        /// <summary>
        /// Sends an Ethernet Ping
        /// </summary>
        /// <param name="address"> The ip address </param>
        /// <param name="timeoutMs"> The timeout </param>
        /// <returns> an IPStatus </returns>
        IPStatus Ping(IPAddress address, int timeoutMs);

        /// <summary>
        /// Checks whether the drive answers at the comms level, which is more than a plain ICMP
        /// ping shows.
        /// </summary>
        bool CtCommsPing(IPAddress address, int timeoutMs);

        /// <summary>
        /// How long to wait for the drive to come back after a static or a DHCP change, used by
        /// UpdateAndWait and UpdateAndCheck.
        /// </summary>
        TimeSpan ReinitWaitTimeStatic { get; set; }

        TimeSpan ReinitWaitTimeDhcp { get; set; }

        TimeSpan ResponseTimeout { get; set; }

        event EventHandler<AddressUpdateStatusChangedEventArgs> StatusChanged;

        event EventHandler<AddressUpdateCompletedEventArgs> Completed;
    }
}
