/*
 * Checks the network scanner's address column by wrapping discovered drives in
 * DiscoveredAndMonitoredDrive and then a DetectedDriveViewModel, one drive on RTU and one on
 * Ethernet.
 */
using FenveZa.Comms.UI.ViewModels;
using FenveZa.CommsServer;
using FenveZa.Services.Discovery.DeviceDiscoveryService;
using Xunit;
using CommsAddress = FenveZa.Connection.CommsAddress;

namespace Discovery.Tests
{
    public class ScannerAddressTests
    {
        // The network scanner's address column: RTU drives show port and node, Ethernet drives their IP address.
        [Fact]
        public void ScannerShowsRtuPortAndNodeOrIpAddress()
        {
            var rtu = new DiscoveredDrive(Protocol.RTUProtocol(3, BaudRate.T_BAUD_RATE.BAUD_57600), CommsAddress.CreateRTUAddress(5));
            var eth = new DiscoveredDrive(Protocol.EthernetProtocol(), CommsAddress.CreateIPAddress("127.0.0.1"));

            // Port 3 and node 5 read as "COM3:5"; the baud rate does not appear.
            Assert.Equal("COM3:5", new DetectedDriveViewModel(new DiscoveredAndMonitoredDrive(rtu)).ConnectionAddress);
            Assert.Equal("127.0.0.1", new DetectedDriveViewModel(new DiscoveredAndMonitoredDrive(eth)).ConnectionAddress);
        }
    }
}
