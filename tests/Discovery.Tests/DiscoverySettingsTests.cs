using System.IO;
using System.Net;
using FenveZa.Comms.Discovery;
using Xunit;

namespace Discovery.Tests
{
    public class DiscoverySettingsTests
    {
        [Fact]
        public void SavedSettingsLoadBack()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "DiscoverySettings.xml");
            var settings = new DiscoverySettings
            {
                ScanRTU = false, ScanBluetoothLE = false, StartRtuNode = 3, EndRtuNode = 9, IsSubnetScan = true,
                NetworkOrStartAddress = IPAddress.Parse("127.0.0.1"), NetmaskOrEndAddress = IPAddress.Parse("127.0.0.20"),
            };

            Assert.True(settings.Save(file));
            var loaded = DiscoverySettings.Load(file, noDefault: true);

            Assert.Equal(settings, loaded);
            Assert.Equal(IPAddress.Parse("127.0.0.20"), loaded.NetmaskOrEndAddress);
            Directory.Delete(Path.GetDirectoryName(file), true);
        }

        [Fact]
        public void ValidateChecksWhatIsToBeScanned()
        {
            var settings = new DiscoverySettings { ScanRTU = false, ScanEthernet = false, ScanBluetoothLE = false, ScanTwinCATADS = false };
            Assert.Equal(DiscoverySettings.ValidationResult.NothingToScan, settings.Validate());

            settings = new DiscoverySettings { IsSubnetScan = true, NetworkOrStartAddress = IPAddress.Parse("10.0.0.1"), NetmaskOrEndAddress = IPAddress.Parse("10.0.8.1") };
            Assert.Equal(DiscoverySettings.ValidationResult.TooManyNodesToScan, settings.Validate());

            settings = new DiscoverySettings { IsSubnetScan = true, NetworkOrStartAddress = IPAddress.Parse("10.0.0.9"), NetmaskOrEndAddress = IPAddress.Parse("10.0.0.2") };
            Assert.Equal(DiscoverySettings.ValidationResult.InvalidNetworkRange, settings.Validate());

            settings = new DiscoverySettings { IsSubnetScan = true, NetworkOrStartAddress = IPAddress.Parse("10.0.0.1"), NetmaskOrEndAddress = IPAddress.Parse("10.0.0.100") };
            Assert.Equal(DiscoverySettings.ValidationResult.Ok, settings.Validate());
        }
    }
}
