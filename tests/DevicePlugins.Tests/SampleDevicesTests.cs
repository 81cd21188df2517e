using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FenveZa.Devices;
using FenveZa.DeviceSupport;
using FenveZa.Parameters;
using FenveZa.Services.Database.MarvinDeviceData.UI;
using ParameterViews.Tests;
using Xunit;

namespace DevicePlugins.Tests
{
    // DeviceSupportProvider is static: it is built once, the way the program builds it, over a folder holding
    // the sample device-data plug-in and the safety plug-ins, and the tests of this class run one after another.
    public class SampleDevicesTests
    {
        private static async Task<IDevice> Device(int family, int product, int version = 0)
        {
            Assert.True(await SampleDevices.Built);
            var provider = DeviceSupportProvider.DeviceProvider;
            return provider.GetDevice(provider.GetClassifier(family, product, version));
        }

        [Fact]
        public async Task BuildAsync_OverPlugInFolder_BuildsCatalogue()
        {
            Assert.True(await SampleDevices.Built);
            var provider = DeviceSupportProvider.DeviceProvider;

            Assert.Contains("sd.xdb", DeviceSupportProvider.LoadedXdbs);
            var family = provider.Families().Single(f => f.Family.Value == 5);
            Assert.Equal(new[] { "SD100", "SD200" }, provider.Products(family).Select(p => p.Product.Name).OrderBy(n => n));
            var sd100 = provider.Products(family).Single(p => p.Product.Value == 1);
            Assert.Equal(new[] { "01.00.00", "01.01.00" }, provider.Versions(sd100).Select(v => v.Version.Name).OrderBy(n => n));
            var drive = provider.GetDevice(provider.GetClassifier(5, 2));
            Assert.Contains(drive.Slot(1).Available, c => c.Product.Name == "SafetyIO" && c.DeviceType == DeviceType.Option);
        }

        // The device database of the program (043 MarvinDeviceDatabase.CreateFullDrive) wraps this device, but its
        // image members name WPF types that Mono cannot load; the device comes from the same provider here.
        [Fact]
        public async Task GetDevice_FromClassifier_TakesParametersOfEachTypeFromDatabase()
        {
            var drive = await Device(5, 2, 1010000);

            Assert.Equal("SD200", drive.Classifier.Product.Name);
            Assert.Equal("01.01.00", drive.Version.Name);
            Assert.Equal("Maximum speed", drive.Parameter(1, 6).Caption);
            Assert.Equal(1500, drive.Parameter("MaxSpeed").Value.AsInt);
            Assert.False(drive.Parameter("BipolarReferenceEnable").Value.AsBool);
            Assert.Equal(5.000m, drive.Parameter("AccelerationRate1").Value.AsDecimal);
            Assert.Equal(4.20m, drive.Parameter(5, 7).Value.AsDecimal);
            Assert.Equal(1, drive.Parameter("VoltageMode").Value.AsInt);

            // A device starts in its data's first mode, named in the device's language as its other modes are.
            var m700 = await Device(0, 1);
            Assert.Equal(new[] { "Open loop", "RFC-A", "RFC-S", "Regen" }, m700.Modes.Select(m => m.Name));
            Assert.Equal("Open loop", m700.Mode.Name);
        }

        [Fact]
        public void DriveFolderName_IsNumberedPastFoldersInUse()
        {
            var parent = Path.Combine(Path.GetTempPath(), "DevicePlugins.Tests", "Project");
            Directory.CreateDirectory(Path.Combine(parent, "Pump"));
            Directory.CreateDirectory(Path.Combine(parent, "Pump (2)"));
            var generator = new DriveFolderNameGenerator();

            Assert.Equal(Path.Combine(parent, "pump (3)"), generator.GetDriveFolderName("pump", parent));
            Assert.Equal(Path.Combine(parent, "Fan"), generator.GetDriveFolderName("Fan", parent));
            Assert.Equal(Path.Combine(parent, "Unnamed_"), generator.GetDriveFolderName("  ", parent));
        }

        [Fact]
        public async Task DeviceHelpPage_AndRenderImage_AreServed()
        {
            var drive = await Device(5, 1);

            Assert.Equal("prg://sd/index.html", drive.Help);
            using (var page = new StreamReader(DeviceSupportProvider.PrgProvider.OpenPrgFile(drive.Help)))
            {
                Assert.Contains("SD parameter reference", page.ReadToEnd());
            }
            using (var image = DeviceSupportProvider.ImageProvider.GetImage(drive, DeviceImageType.Render))
            {
                Assert.Equal(0x89, image.ReadByte());
            }
        }

        [Fact]
        public async Task TripCode_ResolvesToDiagnosticsText_ThroughSafetyIdentifierForTheModule()
        {
            var drive = await Device(5, 1);
            var trips = DeviceSupportProvider.DiagnosticsProvider.GetAllTrips(drive);
            Assert.Equal("Over voltage", trips.Single(t => t.Id == 2).Display);
            Assert.Equal("Over current at start", trips.Single(t => t.Id == 3).SubTrips["1"].Display);

            // The safety plug-in names the module's diagnostics folder by product and version: SafetyIOV010400.
            var module = await Device(Products.SafetyFamily, 502);
            Assert.Equal("Safety function", DeviceSupportProvider.DiagnosticsProvider.GetAllTrips(module).Single(t => t.Id == 1).Display);
        }

        [Fact]
        public async Task SafetyModule_InSlot_TakesFirmwareVersionFromDriveModuleMenu()
        {
            var drive = await Device(5, 1);
            var module = await Device(Products.SafetyFamily, 502);
            Assert.Equal(0, module.FirmwareVersion);

            drive.Slot(1).Device = module;

            Assert.Same(drive, module.Slot(1).Device);
            Assert.Equal(1020300, module.FirmwareVersion);
        }

        // A Connect view's cached parameters (FenveZa.Connect.Extensions' view base builds them so): writes are held
        // until committed or undone, and the original value stays across an update (an autotune's snapshot).
        [Fact]
        public async Task CachedParameterList_HoldsWritesUntilCommitted_AndKeepsTheOriginalAcrossAnUpdate()
        {
            var drive = await Device(5, 2, 1010000);
            var list = new FenveZa.Parameters.ParameterList(drive, FenveZa.Parameters.ParameterListOptions.CreateCachedParameters);
            var cached = (FenveZa.Parameters.ICachedParameter2)list.Parameter("MaxSpeed");

            cached.SetValue(1200);
            Assert.Equal(1500, drive.Parameter("MaxSpeed").Value.AsInt);
            Assert.True(list.ModifiedByUser);
            list.CommitOnlyModified();
            Assert.Equal(1200, drive.Parameter("MaxSpeed").Value.AsInt);
            Assert.Equal(1200, cached.OriginalValue.AsInt);

            cached.SetValue(1000);
            list.UndoCachedParameters();
            Assert.Equal(1200, cached.Value.AsInt);

            drive.Parameter("MaxSpeed").SetValue(900);
            cached.Update();
            Assert.Equal(900, cached.Value.AsInt);
            Assert.Equal(1200, cached.OriginalValue.AsInt);
        }

        // The program's compare manager (055) hands the catalogue's device provider to the parameter manager, which
        // opens each file on a device of the provider.
        [Fact]
        public async Task Compare_FileWithFile_AndDriveWithFile_ListsTheValueThatDiffers()
        {
            var drive = await Device(5, 1);
            drive.Parameter("MaxSpeed").SetValue(1200);
            var file = new ParameterFile(drive);
            drive.Parameter("MaxSpeed").SetValue(1000);

            Assert.Equal(CompareResults.Ok, ParameterManager.Compare(new ParameterFile(drive), file,
                out var differences, CompareOptions.ParameterCompare, DeviceSupportProvider.DeviceProvider));
            Assert.Equal(1200, ((IParameter)Assert.Single(differences).TargetValue).Value.AsInt);

            Assert.Equal(CompareResults.Ok, ParameterManager.Compare(drive, file,
                out differences, CompareOptions.ParameterCompare, DeviceSupportProvider.DeviceProvider));
            Assert.Equal(1200, ((IParameter)Assert.Single(differences).TargetValue).Value.AsInt);
        }

        // A raw .par file (differences from default) of a drive, with the drive as reference and the default filter, as
        // the transfer manager's parameter download writes it.
        [Fact]
        public async Task RawParFile_OfTheSampleDrive_HoldsTheChangedValue_AndConvertsBackToTheDrive()
        {
            var drive = await Device(5, 1);
            drive.Parameter("MaxSpeed").SetValue(1200);
            var path = SampleDevices.TempFile(Guid.NewGuid() + ".par");
            FenveZa.Parameters.Raw.RawParameterFile.CreateFromParameterFileWithOptions(new ParameterFile(drive), FenveZa.Parameters.Raw.RawParameterFileType.DifferenceFromDefault, drive).Write(path);

            var raw = FenveZa.Parameters.Raw.RawParameterFile.Load(path);
            Assert.Equal(1200m, raw.GetParameterValue(1, 6).Value);
            var classifier = raw.ConvertToParameterFile().Classifier;
            Assert.Equal((5, 1), (classifier.Family.Value, classifier.Product.Value));
        }
    }
}
