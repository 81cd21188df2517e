using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using FenveZa.CommsServer;
using FenveZa.Services.Discovery.DeviceDiscoveryService;
using Xunit;
using CommsAddress = FenveZa.Connection.CommsAddress;

namespace Discovery.Tests
{
    public class FavouriteConnectionsTests
    {
        // DiscoveryXMLFileHelper itself needs SystemInfo, whose type initialiser needs an entry
        // assembly (none under the test host); this runs the element save/load it writes and reads
        // the FavouriteDevice element with.
        [Fact]
        public void SavedFavouritesLoadBack()
        {
            var drives = new List<DiscoveredDrive>
            {
                new DiscoveredDrive(Protocol.EthernetProtocol(), CommsAddress.CreateIPAddress("127.0.0.1")) { DriveName = "Eth" },
                new DiscoveredDrive(Protocol.RTUProtocol(3, BaudRate.T_BAUD_RATE.BAUD_57600), CommsAddress.CreateRTUAddress(5)) { DriveName = "Rtu" },
            };

            var saved = new XElement("FavouriteDevice", drives.Select(DiscoveredAndMonitoredDrive.SaveDrivesToXmlElement));
            var loaded = DiscoveredAndMonitoredDrive.LoadDrivesFromXElements(XElement.Parse(saved.ToString()));
            // Written by name, as the loader and older files spell them.
            Assert.Equal(new[] { "ETHERNET", "RTU" }, saved.Elements().Select(e => (string)e.Attribute("Protocol")));
            Assert.Equal("BAUD_57600", (string)saved.Elements().Last().Attribute("BaudRate"));

            System.Func<DiscoveredDrive, string> key = d => $"{d.Protocol.Value}|{d.Protocol.BaudRate}|{d.Protocol.ComPort}|{d.Address.WholeAddressAsString}|{d.DriveName}";
            Assert.Equal(drives.Select(key), loaded.Select(key));
        }
    }
}
