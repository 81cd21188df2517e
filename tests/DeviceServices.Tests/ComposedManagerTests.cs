using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FenveZa.ActivityShell.Application.Systems;
using FenveZa.Common.CommandLine;
using FenveZa.Core;
using FenveZa.Core.Data;
using FenveZa.Core.MEF;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Services.Database.MarvinDeviceData;
using FenveZa.Services.Devices;
using FenveZa.Connection;
using FenveZa.Services.Devices.DeviceManager;
using ParameterViews.Tests;
using Xunit;

namespace DeviceServices.Tests
{
    // The device manager as the shell composes it (MEF) over the Marvin device database and the sample catalogue
    // (drive family 5: SD100 and SD200 at versions 1.00 and 1.01; the SafetyIO option, product 502, at versions 1.04 and
    // 1.05, for slot 1).
    public class ComposedManagerTests
    {
        private static readonly string Data = SampleDevices.TempFile("Data");

        static ComposedManagerTests()
        {
            // The shell's data folder, as 046 lays it out (its drive groups: both sample drives in one group), with the
            // supply frequencies, which the program does not ship.
            string shipped = Path.Combine(Path.GetDirectoryName(new Uri(typeof(ComposedManagerTests).Assembly.CodeBase).LocalPath), "data");
            File.WriteAllText(Path.Combine(shipped, "countrypowerinfo.xml"), "<country_power_info><country code=\"US\" f=\"60\" /></country_power_info>");
            SystemInfo.SetPaths(Data, Data, shipped, Data, Data, Data, Data, Data, new CommandLineArgs(new string[0]));
        }

        private static async Task<IDeviceManager> Compose()
        {
            Assert.True(await SampleDevices.Built);
            var container = new CompositionContainer(new TypeCatalog(typeof(DeviceManager), typeof(MarvinDeviceDatabase)));
            container.ComposeExportedValue<IConnectionManager>(null);
            SystemInstances.Initialise(container);
            SystemInstances.ServiceLocator = new MEFServiceLocator(container);
            return container.GetExportedValue<IDeviceManager>();
        }

        // The catalogue's devices are listed, the drives and options by their latest versions, grouped as the
        // data folder says.
        [Fact]
        public async Task SupportedDevices_ListedFromTheDatabase_LatestVersionsAndGroups()
        {
            var manager = await Compose();

            Assert.True(manager.IsInitialised);
            Assert.Equal(10, manager.SupportedDevices.Count());
            Assert.Equal(new[] { "0.1.41000000", "0.10.41000000", "0.23.41000000", "2.1.1000000", "5.1.1010000", "5.2.1010000" }, manager.SupportedDrives.Select(c => $"{c.Family.Value}.{c.Product.Value}.{c.Version.Value}").OrderBy(s => s));
            Assert.Equal(502, manager.SupportedOptions.Single().Product.Value);
            Assert.Equal(1010000, manager.GetSupportedDevice(2, 5).Version.Value);
            Assert.Equal(new[] { "Sample drives:1,2", "Sample GT8 drives:1,10,23", "Sample Helium drives:1" }, manager.GroupedDrives.Select(g => $"{g.Key.Name}:{string.Join(",", g.Value.Select(c => c.Product.Value).OrderBy(p => p))}").OrderBy(s => s));
            Assert.True(manager.IsClassifierSupportedByOEM(new Classifier(DeviceType.Drive, 5, 1, 1000000)));
            Assert.False(manager.IsLatestVersion(new Classifier(DeviceType.Drive, 5, 1, 1000000)));
        }

        // A full drive for a classifier, named and filed in the given folder; its slot offers the option, which fits.
        [Fact]
        public async Task CreateDrive_ForClassifier_NamedInItsFolder_SlotOffersTheOption()
        {
            var manager = await Compose();
            var folder = Path.Combine(SampleDevices.TempFile("Drives"), Guid.NewGuid().ToString("N"));

            var drive = manager.CreateDrive(manager.GetSupportedDevice(1, 5), "Line 1", folder);

            Assert.Equal(1, drive.Classifier.Product.Value);
            Assert.Equal("Line 1", drive.DisplayName);
            Assert.Equal(folder, ((CTItem)drive).FilePath);
            Assert.True(Directory.Exists(folder));
            Assert.Equal(502, manager.GetAvailableSlotOptions(drive.Slot(1), true).Single().Product.Value);
            var option = drive.SetOption(1, 502);
            Assert.Same(option, drive.Slot(1).Device);
        }

        // A classifier no database supports gives no drive or device and is not supported; an option classifier
        // makes no full drive.
        [Fact]
        public async Task UnknownClassifier_GivesNoDriveOrDevice()
        {
            var manager = await Compose();
            var unknown = new Classifier(DeviceType.Drive, 5, 9, 1000000);

            Assert.Null(manager.CreateDrive(unknown, "X", SampleDevices.TempFile("Unknown")));
            Assert.Null(manager.CreateBasicDevice(unknown));
            Assert.False(manager.IsClassifierSupported(unknown));
            Assert.False(manager.IsClassifierSupportedByOEM(unknown));
            Assert.Null(manager.CreateDrive(manager.SupportedOptions.Single(), "X", null));
        }

        // The local supply frequency is read from the data folder's countrypowerinfo.xml for the culture's country,
        // and picks the default region (US at 60 Hz).
        [Fact]
        public async Task LocalSupplyFrequency_FromCountryPowerInfo_PicksTheRegion()
        {
            var manager = await Compose();
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                Assert.Equal(60, manager.GetLocalSupplyFrequency());
                Assert.Equal(2, manager.GetLocalDefaultRegionCode(new[] { new Region("Standard", 1), new Region("US", 2) }));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
