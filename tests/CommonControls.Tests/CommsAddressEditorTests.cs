/*
 * Checks the comms address editor's view model: it reads an address into per-protocol fields,
 * builds the edited CommsAddress from them, and reports field errors through its string indexer
 * and the overall IsValid flag. Each test works only through properties, as the bound view would.
 */
using FenveZa.Common.WPFUserControls.ViewModels;
using FenveZa.Connection;
using Xunit;
using Protocols = FenveZa.Common.WPFUserControls.ViewModels.CommsAddressPropertiesViewModel.Protocols;

namespace CommonControls.Tests
{
    public class CommsAddressEditorTests
    {
        [Fact]
        public void SerialAddressEditedKeepsSlotAndChecksRanges()
        {
            // CreateRTUAddress's three numbers come back below as address, Slot and ComPort, so
            // editing the address must keep slot 2 and port 3.
            var vm = new CommsAddressPropertiesViewModel(CommsAddress.CreateRTUAddress(5, 2, 3));
            Assert.Equal(Protocols.RTU, vm.Protocol);
            Assert.True(vm.IsValid);

            vm.RtuAddress = 17;
            var edited = vm.NewCommsAddress;
            Assert.Equal(17, edited.PrimaryAddressAsInteger);
            Assert.Equal(2, edited.Slot);
            Assert.Equal(3, edited.ComPort);

            // 248 is rejected where 17 and 1 pass, and the indexer returns a message for the field
            // that failed.
            vm.RtuAddress = 248;
            Assert.False(vm.IsValid);
            Assert.NotNull(vm["RtuAddress"]);

            vm.RtuAddress = 1;
            vm.ComPortText = "x";
            Assert.False(vm.IsValid);
            Assert.Contains("integer", vm["ComPortText"]);
            // 256 is a whole number but out of range, so the message moves from the integer one to
            // the range one; an empty text gets a third message.
            vm.ComPortText = "256";
            Assert.False(vm.IsValid);
            Assert.Contains("range", vm["ComPortText"]);
            vm.ComPortText = "";
            Assert.Contains("specified", vm["ComPortText"]);
        }

        [Fact]
        public void EthernetValidityFollowsNetmaskAndDhcp()
        {
            var vm = new CommsAddressPropertiesViewModel(CommsAddress.CreateIPAddress("127.0.0.1", 0, 502));
            Assert.Equal(Protocols.Ethernet, vm.Protocol);
            Assert.Equal("127.0.0.1", vm.NewCommsAddress.IPAddress);
            Assert.Equal(502, vm.NewCommsAddress.TcpPort);

            // The IP field's own check is reported by the view.
            Assert.False(vm.IsValid);
            vm.IsValidIPAddress = true;
            Assert.True(vm.IsValid);

            vm.ShowNetmask = true;
            vm.IsValidNetmaskAddress = true;
            vm.Netmask = System.Net.IPAddress.Parse("255.255.255.0");
            Assert.True(vm.IsValid);
            vm.Netmask = System.Net.IPAddress.Parse("255.0.255.0");
            Assert.False(vm.IsValid);
            Assert.NotNull(vm["Netmask"]);

            // With DHCP on and the fields locked, nothing entered needs checking.
            vm.IsValidIPAddress = false;
            vm.ShowDhcp = true;
            vm.EnableIpAddressIfDhcpSet = false;
            vm.DhcpEnabled = true;
            // With EnableIpAddressIfDhcpSet false, turning DHCP on disables the IP, netmask and
            // gateway fields, so the false IP flag no longer makes the model invalid.
            Assert.False(vm.IpAddressEnabled);
            Assert.False(vm.NetmaskAndGatewayEnabled);
            Assert.True(vm.IsValid);
        }

        [Fact]
        public void EthernetPortMustBeANumberInRange()
        {
            var vm = new CommsAddressPropertiesViewModel(CommsAddress.CreateIPAddress("127.0.0.1", 0, 502)) { IsValidIPAddress = true };
            Assert.True(vm.IsValid);

            // 70000 is above 65535, the highest TCP port, and "port" is no number; a valid text is
            // parsed into NewCommsAddress.TcpPort.
            vm.TcpPortText = "70000";
            Assert.False(vm.IsValid);
            vm.TcpPortText = "port";
            Assert.False(vm.IsValid);
            vm.TcpPortText = "503";
            Assert.True(vm.IsValid);
            Assert.Equal(503, vm.NewCommsAddress.TcpPort);
        }

        [Fact]
        public void BluetoothAddressMustFitIn48Bits()
        {
            var vm = new CommsAddressPropertiesViewModel { AllowProtocolChange = true };
            Assert.True(vm.ShowProtocol);
            vm.Protocol = Protocols.BluetoothLE;

            // 281474976710655 is 2^48 - 1, the largest value 48 bits hold, and one more is
            // rejected; the colon form "00:11" fails too.
            vm.BluetoothAddress = "281474976710655";
            Assert.True(vm.IsValid);
            vm.BluetoothAddress = "281474976710656";
            Assert.False(vm.IsValid);
            vm.BluetoothAddress = "00:11";
            Assert.False(vm.IsValid);
        }

        [Fact]
        public void SwitchingProtocolRestoresWhatWasEntered()
        {
            var vm = new CommsAddressPropertiesViewModel(CommsAddress.CreateRTUAddress(5, 0, 3));
            vm.RtuAddress = 42;
            // Switching away and back keeps the RTU address and port text that were entered
            // instead of resetting them.
            vm.Protocol = Protocols.Ethernet;
            Assert.Equal(Protocols.Ethernet, vm.Protocol);
            vm.Protocol = Protocols.RTU;
            Assert.Equal(42, vm.RtuAddress);
            Assert.Equal("3", vm.ComPortText);
        }
    }
}
