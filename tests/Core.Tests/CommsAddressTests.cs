/*
 * Checks how ConnectionSettings and CommsAddress parse and format serial, CTNet, Ethernet and
 * Bluetooth address text, and that parse and format give back the same text or an equal address.
 * It also covers rejected input and the numeric ordering used by Compare.
 */
using FenveZa.Connection;
using Xunit;

namespace Core.Tests
{
    public class CommsAddressTests
    {
        [Fact]
        public void SerialSettingsParseAndFormat()
        {
            // "COM3:57600:5" gives the RTU protocol, port 3 and primary address 5, and ToString
            // writes the same text back.
            Assert.True(ConnectionSettings.TryParse("COM3:57600:5", out var settings));
            Assert.Equal(Protocol.RTU, settings.Protocol);
            Assert.Equal(3, settings.ComPort);
            Assert.Equal(5, settings.Address.PrimaryAddressAsInteger);
            Assert.Equal("COM3:57600:5", settings.ToString());

            // The part after the dot is the slot, so "5.1" has slot 1; building a new address from
            // its ToString gives an equal address.
            var slotAddress = CommsAddress.Parse("5.1");
            Assert.Equal(1, slotAddress.Slot);
            Assert.Equal(slotAddress, new CommsAddress(slotAddress.ToString()));

            Assert.True(ConnectionSettings.TryParse("CTNet:2500000:12", out var ctnet));
            Assert.Equal(Protocol.CTNet, ctnet.Protocol);
            Assert.Equal("CTNet:2500000:12", ctnet.ToString());
        }

        [Fact]
        public void EthernetAddressParseAndFormat()
        {
            var address = CommsAddress.Parse("(192.168.1.100).0");
            Assert.True(address.IsIPAddress);
            Assert.Equal(CommsAddress.DefaultTcpPort, address.TcpPort);
            Assert.Equal("(192.168.1.100)", address.ToString());
            Assert.Equal("(192.168.1.100).2", new CommsAddress(address, 2).ToString());
                        // With no port given, IPAddressAndPort appends 6160, which the assertion
                        // above says is DefaultTcpPort.
                        Assert.Equal("192.168.1.100:6160", address.IPAddressAndPort);
            Assert.Equal(Protocol.Ethernet, ConnectionSettings.Parse(address.DisplayString).Protocol);

            // An explicit port stays inside the brackets with the IP, and the slot 2 is written
            // after the dot.
            var withPort = CommsAddress.CreateIPAddressWithOption("10.0.0.2:502", 2);
            Assert.Equal(withPort, CommsAddress.Parse(withPort.ToString()));
            Assert.Equal("(10.0.0.2:502).2", withPort.ToString());
        }

        [Fact]
        public void BluetoothAddressParseAndFormat()
        {
            // Ten hex digits are padded with a leading "00" to six colon-separated upper-case
            // bytes, and parsing the lower-case form gives an equal address.
            var address = CommsAddress.CreateBluetoothAddress("1A2B3C4D5E");
            Assert.True(address.IsBluetoothAddress);
            Assert.Equal("00:1A:2B:3C:4D:5E", address.MACAddress);
            Assert.Equal(address, CommsAddress.Parse("00:1a:2b:3c:4d:5e"));
            // The protocol comparison is turned into "BLE" or "?", so a failure shows which
            // protocol was expected.
            Assert.Equal("BLE", ConnectionSettings.Parse(address.DisplayString).Protocol == Protocol.BluetoothLE ? "BLE" : "?");
            // A one-digit MAC gives an address whose IsValid is false.
            Assert.False(CommsAddress.CreateBluetoothAddress("0").IsValid);
        }

        /// <summary>
        /// The rejected inputs are a bare number, letters, a three-part IP, a five-byte MAC, COM0,
        /// and COM1 at 9600 baud.
        /// </summary>
        [Theory]
        [InlineData("300")]
        [InlineData("abc")]
        [InlineData("(192.168.1).0")]
        [InlineData("00:1A:2B:3C:4D")]
        [InlineData("COM0:19200:5")]
        [InlineData("COM1:9600:5")]
        public void RejectsMalformedAddresses(string text)
        {
            Assert.False(ConnectionSettings.TryParse(text, out _));
        }

        [Fact]
        public void CompareOrdersByNumbersNotText()
        {
            // Parts are compared as numbers, so .9 comes before .10 and "9" before "10", whereas
            // ordinal text order would put "10" first.
            Assert.True(CommsAddress.Compare("(192.168.1.9).0", "(192.168.1.10).0") < 0);
            Assert.True(CommsAddress.Compare("9", "10") < 0);
        }
    }
}
