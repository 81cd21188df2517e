using System.Net;
using FenveZa.Connect.Views.ProjectOverview.Addresses;
using FenveZa.Connection;
using Xunit;

namespace Project.Tests
{
    public class AddressPrefixTests
    {
        [Fact]
        public void PrefixesRewriteOnlyTheirPartOfADriveAddress()
        {
            // The project overview's change-addresses dialog: a partial IP prefix keeps the drive's remaining octets.
            var ethernet = new EthernetPrefix(new byte[] { 10, 1 });
            var converted = ethernet.ConvertAddress(new CommsAddress(IPAddress.Parse("192.168.7.9"), 0));
            Assert.Equal("10.1.7.9", converted.NetIPAddress.ToString());
            Assert.Equal("10.1", ethernet.DisplayText);

            // A serial prefix moves the drive to another COM port, keeping its address and slot.
            var serial = new SerialPrefix(4).ConvertAddress(new CommsAddress(12, 2, 1));
            Assert.Equal(new[] { 12, 2, 4 }, new[] { serial.PrimaryAddressAsInteger, serial.Slot, serial.ComPort });
        }
    }
}
