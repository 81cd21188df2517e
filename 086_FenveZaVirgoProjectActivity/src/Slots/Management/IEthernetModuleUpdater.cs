/*
 * Updates a drive's Ethernet module addressing: either the IP address alone, or DHCP, address,
 * netmask and gateway, with the slot number defaulting to zero.
 */
using System.Net;
using FenveZa.Devices;

namespace FenveZa.Virgo.ProjectActivity.Slots.Management
{
    public interface IEthernetModuleUpdater
    {
        #region Methods

        void UpdateModuleIPAddress(IDevice drive);

        void UpdateIPParameters(IDevice drive, bool dhcpEnabled, IPAddress address, IPAddress netmask, IPAddress gatewayAddress, int slotNumber = 0);

        #endregion
    }
}
