/*
 * Produces a text description of a comms address, given the address itself, a discovered drive or
 * a device.
 */
using FenveZa.Connection;
using FenveZa.CommsServer;
using FenveZa.Devices;

namespace FenveZa.Virgo.ProjectActivity.Drives.Management
{
    public interface ICommsAddressDescriber
    {
        #region Methods

        string GetCommsAddressDescription(CommsAddress commsAddress);

        string GetCommsAddressDescription(DiscoveredDrive discoveredDrive);

        string GetCommsAddressDescription(IDevice device);

        #endregion
    }
}
