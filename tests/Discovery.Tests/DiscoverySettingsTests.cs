/*
 * Tests discovery settings: saving DiscoverySettings to XML and loading them back, loading a file
 * with one element removed, cloning RtuSettings, node validation through the error indexer,
 * Validate's results, and the view model's validation feeding CreateNetworkExplorerArguments. The
 * file tests each write into a fresh random directory under the temp path and delete it at the
 * end.
 */
using System.IO;
using System.Linq;
using System.Net;
using FenveZa.Comms.Discovery;
using FenveZa.Comms.UI.ConnectionHelpers;
using FenveZa.Comms.UI.ViewModels;
using FenveZa.CommsServer;
using Xunit;

namespace Discovery.Tests
{
    public class DiscoverySettingsTests
    {
        [Fact]
        public void SavedSettingsLoadBack()
        {
            // Save is handed a directory that does not exist yet, and the later Directory.Delete
            // succeeds, so Save creates the directory.
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "DiscoverySettings.xml");
            var settings = new DiscoverySettings
            {
                ScanRTU = false, ScanBluetoothLE = false, StartRtuNode = 3, EndRtuNode = 9, IsSubnetScan = true,
                NetworkOrStartAddress = IPAddress.Parse("127.0.0.1"), NetmaskOrEndAddress = IPAddress.Parse("127.0.0.20"),
            };

            Assert.True(settings.Save(file));
            var loaded = DiscoverySettings.Load(file, noDefault: true);

            // This whole-object check passes only if DiscoverySettings compares by value, since
            // Load returns a new instance.
            Assert.Equal(settings, loaded);
            Assert.Equal(IPAddress.Parse("127.0.0.20"), loaded.NetmaskOrEndAddress);
            Directory.Delete(Path.GetDirectoryName(file), true);
        }

        // A settings file without the excluded RTU ports element (older files, hand-edited ones) still loads.
        [Fact]
        public void SettingsFileWithoutExcludedRtuPortsLoads()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "DiscoverySettings.xml");
            Assert.True(new DiscoverySettings { ScanRTU = false, StartRtuNode = 3, EndRtuNode = 9 }.Save(file));
            var doc = System.Xml.Linq.XDocument.Load(file);
            // Save writes this ConnectionSettings/ExcludedRTUSettings path; if either element were
            // missing, Element would return null and this line would throw a
            // NullReferenceException.
            doc.Root.Element("ConnectionSettings").Element("ExcludedRTUSettings").Remove();
            doc.Save(file);

            var loaded = DiscoverySettings.Load(file, noDefault: true);

            Assert.NotNull(loaded);
            Assert.False(loaded.ScanRTU);
            Assert.Equal(9, loaded.EndRtuNode);
            Directory.Delete(Path.GetDirectoryName(file), true);
        }

        // A dialog edits a clone of the RTU settings; the original's ports stay as they were.
        [Fact]
        public void RtuSettingsClone_LeavesTheOriginalPortsUnchanged()
        {
            var port = new RtuPortSettings { PortNumber = 250, BaudRate = "All" };
            var original = new RtuSettings { RtuPorts = new System.Collections.Generic.List<RtuPortSettings> { port } };
            // The same port object sits in both the ports list and the excluded list, so the
            // clone's handling of that shared object is tested too.
            original.ExcludedRtuPorts.Add(port);

            var clone = (RtuSettings)original.Clone();
            clone.RtuPorts.First(p => p.PortNumber == 250).BaudRate = "57600";
            // Clearing the clone's list must not empty the original's, so the clone owns a
            // separate list.
            clone.RtuPorts.Clear();

            Assert.Equal("All", port.BaudRate);
            Assert.Contains(port, original.RtuPorts);
            // The baud rate was changed through the clone's RtuPorts but shows in its
            // ExcludedRtuPorts. Inside the clone, both lists therefore still share one copied
            // object, as they do in the original.
            Assert.Equal("57600", clone.ExcludedRtuPorts[0].BaudRate);
        }

        // The dialog's node boxes validate through the settings' error indexer whenever a node property
        // is announced, as a binding with ValidatesOnDataErrors does. Once the start node is lowered
        // below the end node again, the end node's error clears and the settings can be saved.
        [Fact]
        public void RtuSettings_LoweringStartNodeBelowEndNodeClearsTheEndNodeError()
        {
            var settings = new RtuSettings();
            settings.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "StartRtuNode" || e.PropertyName == "EndRtuNode")
                {
                    // Reading the indexer runs the validation and sets the error flags; the
                    // returned message is discarded.
                    _ = settings[e.PropertyName];
                }
            };

            settings.StartRtuNode = 3;
            // End 2 is below start 3, so reading the EndRtuNode entry marks an error and CanSave
            // turns false.
            settings.EndRtuNode = 2;
            Assert.False(settings.CanSave);

            // Only StartRtuNode is announced here, yet the end node's error clears. Reading the
            // start node's entry must therefore re-check the end node against the new start.
            settings.StartRtuNode = 1;

            Assert.False(settings.EndNodeError);
            Assert.True(settings.CanSave);
        }

        [Fact]
        public void ValidateChecksWhatIsToBeScanned()
        {
            // All four scan flags are cleared; the later cases keep the defaults and get other
            // results, so at least one default flag is on.
            var settings = new DiscoverySettings { ScanRTU = false, ScanEthernet = false, ScanBluetoothLE = false, ScanTwinCATADS = false };
            Assert.Equal(DiscoverySettings.ValidationResult.NothingToScan, settings.Validate());

            settings = new DiscoverySettings { IsSubnetScan = true, NetworkOrStartAddress = IPAddress.Parse("10.0.0.1"), NetmaskOrEndAddress = IPAddress.Parse("10.0.8.1") };
            Assert.Equal(DiscoverySettings.ValidationResult.TooManyNodesToScan, settings.Validate());

            settings = new DiscoverySettings { IsSubnetScan = true, NetworkOrStartAddress = IPAddress.Parse("10.0.0.9"), NetmaskOrEndAddress = IPAddress.Parse("10.0.0.2") };
            Assert.Equal(DiscoverySettings.ValidationResult.InvalidNetworkRange, settings.Validate());

            settings = new DiscoverySettings { IsSubnetScan = true, NetworkOrStartAddress = IPAddress.Parse("10.0.0.1"), NetmaskOrEndAddress = IPAddress.Parse("10.0.0.100") };
            Assert.Equal(DiscoverySettings.ValidationResult.Ok, settings.Validate());
        }

        // The discovery settings control binds its view model's settings: the scan flags and subnet range set there are
        // what the scan's explorer is asked for once they validate; with every flag off the user is told nothing is scanned.
        [Fact]
        public void SettingsControlFlags_ReachTheScanArguments()
        {
            var viewModel = new DiscoverySettingsViewModel(new DiscoverySettings());
            // This is the view model's own settings object, so the changes made through it are
            // what viewModel.Validate checks.
            var settings = viewModel.ConnectionSettings;
            settings.ScanRTU = false;
            settings.ScanBluetoothLE = false;
            settings.ScanTwinCATADS = false;
            settings.IsSubnetScan = true;
            settings.NetworkOrStartAddress = IPAddress.Parse("127.0.0.1");
            settings.NetmaskOrEndAddress = IPAddress.Parse("127.0.0.9");

            Assert.Equal(DiscoverySettings.ValidationResult.Ok, viewModel.Validate(out string message));
            Assert.Equal(string.Empty, message);
            var arguments = settings.CreateNetworkExplorerArguments();
            // Only the Ethernet flag is still on, so the arguments carry ETHERNET alone, with the
            // range addresses passed through unchanged.
            Assert.Equal(NetworkExplorerArguments.T_EXPLORE_FLAGS.ETHERNET, arguments.WhichProtocols);
            Assert.Equal(IPAddress.Parse("127.0.0.1"), arguments.EthernetArguments.NetworkOrStartAddress);
            Assert.Equal(IPAddress.Parse("127.0.0.9"), arguments.EthernetArguments.SubnetMaskOrEndAddress);

            settings.ScanEthernet = false;
            Assert.Equal(DiscoverySettings.ValidationResult.NothingToScan, viewModel.Validate(out message));
            Assert.NotEmpty(message);
            // The arguments are still built from settings that fail validation; they then ask for
            // no protocol at all.
            Assert.Equal(NetworkExplorerArguments.T_EXPLORE_FLAGS.NONE, settings.CreateNetworkExplorerArguments().WhichProtocols);
        }
    }
}
