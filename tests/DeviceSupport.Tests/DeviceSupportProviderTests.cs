/*
 * Tests the static DeviceSupportProvider built over a TestData scan folder and over device data
 * embedded in this assembly. Each test calls BuildAsync again, and the catalogue read afterwards
 * through DeviceProvider or MechanicalDeviceProvider reflects only that last build's options. Some
 * tests create the project drive type by name and reach its non-public Initialise and
 * UnderlyingDevice by reflection. Drive health is checked after a configuration change is raised
 * on the underlying device.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using FenveZa.Devices;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Motors;
using FenveZa.Mechanical.Motors.Custom;
using FenveZa.DeviceSupport.Mechanical;
using FenveZa.DeviceSupport;
using FenveZa.DeviceSupport.Diagnostics;
using FenveZa.Parameters.Values;
using Xunit;

namespace DeviceSupport.Tests
{
    // DeviceSupportProvider is static: the tests of this class run one after another.
    public class DeviceSupportProviderTests
    {
        // TestData/drive.xdb (family 9, product 1) is a loose device file in a scan folder;
        // TestData/devices/option.xdb (product 2) is embedded in this unsigned assembly as devices.zip.
        private static BuildOptions Options(bool allowUnsigned)
        {
            // Whether the embedded devices.zip is read depends on AllowUnsignedAssemblies; the
            // loose drive.xdb needs only scanning.
            var options = new BuildOptions { AllowScanningForXdbs = true, AllowUnsignedAssemblies = allowUnsigned };
            // BaseDirectory is the test output folder, so TestData has to be copied there.
            options.ScanPaths.Add(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "TestData"));
            options.Assemblies.Add(typeof(DeviceSupportProviderTests).Assembly);
            return options;
        }

        /// <summary>
        /// Single throws if family 9 is missing or listed twice. The names are sorted so checks do
        /// not rest on catalogue order.
        /// </summary>
        private static string[] ProductNames()
        {
            var family = DeviceSupportProvider.DeviceProvider.Families().Single(f => f.Family.Value == 9);
            return DeviceSupportProvider.DeviceProvider.Products(family).Select(p => p.Product.Name).OrderBy(n => n).ToArray();
        }

        [Fact]
        public async Task BuildAsync_IndexesScanFolder_AndPlugInOnlyWhenUnsignedAllowed()
        {
            // The second build in this test drops nothing and adds option.xdb only because of the
            // flag. The first build's result shows that an earlier build with unsigned data
            // allowed is replaced.
            Assert.True(await DeviceSupportProvider.BuildAsync(Options(allowUnsigned: false)));
            Assert.Equal(new[] { "drive.xdb" }, DeviceSupportProvider.LoadedXdbs);
            Assert.Equal(new[] { "TestDrive" }, ProductNames());

            Assert.True(await DeviceSupportProvider.BuildAsync(Options(allowUnsigned: true)));
            // Sorted so the check does not rest on the order of loose and embedded files.
            Assert.Equal(new[] { "drive.xdb", "option.xdb" }, DeviceSupportProvider.LoadedXdbs.OrderBy(x => x));
            Assert.Equal(new[] { "TestDrive", "TestOption" }, ProductNames());
        }

        [Fact]
        public async Task GetDevice_FromClassifier_TakesMenusAndParametersFromDatabase()
        {
            Assert.True(await DeviceSupportProvider.BuildAsync(Options(allowUnsigned: false)));
            var provider = DeviceSupportProvider.DeviceProvider;

            var device = provider.GetDevice(provider.GetClassifier(9, 1));

            // A device made from the catalogue, with no connection, starts in ModelMode.
            Assert.Equal(ConfigurationState.ModelMode, device.ConfigurationState);
            Assert.Equal(DeviceType.Drive, device.Type);
            Assert.Equal("Speed", device.Menu(1).Name);
            var parameter = device.Parameter(1, 6);
            Assert.Equal("MaxSpeed", parameter.Name);
            Assert.Equal("Maximum speed", parameter.Caption);
            Assert.Equal(1500, parameter.Value.AsInt);
            // Lookup by number and lookup by name return the same parameter object.
            Assert.Same(parameter, device.Parameter("MaxSpeed"));
        }

        // TestData/drive.xdb 1.07: a maximum of 3000 whose condition (this product) picks a word, not a number; the
        // stored maximum stays.
        [Fact]
        public async Task GetDevice_ConditionPickingAWord_KeepsTheStoredMaximum()
        {
            Assert.True(await DeviceSupportProvider.BuildAsync(Options(allowUnsigned: false)));
            var provider = DeviceSupportProvider.DeviceProvider;

            // The stored 3000 is the maximum expected, not a value from the condition.
            Assert.Equal(3000m, provider.GetDevice(provider.GetClassifier(9, 1)).Parameter(1, 7).Maximum.AsDecimal);
        }

        [Fact]
        public async Task BuildAsync_MotorFilesInScanPathAreSystemEntries_InSavePathCustom()
        {
            // This fixed folder is reused between runs; the custom file is overwritten each time.
            var savePath = Path.Combine(Path.GetTempPath(), "DeviceSupport.Tests.Motors");
            Directory.CreateDirectory(savePath);
            // The custom file copies the system file with Generic replaced by Mine, so its motors
            // can be told apart from the system ones.
            File.WriteAllText(Path.Combine(savePath, "Custom_AsynchronousMotors.xml"),
                File.ReadAllText(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "TestData", "System_AsynchronousMotors.xml")).Replace("Generic", "Mine"));
            var options = Options(allowUnsigned: false);
            options.AllowScanningForMotors = true;
            options.SavePath = savePath;

            Assert.True(await DeviceSupportProvider.BuildAsync(options));

            // Sorting by manufacturer puts the system Generic motor first and the custom Mine
            // motor second.
            var motors = DeviceSupportProvider.MechanicalDeviceProvider.AllMotors.OfType<IAsynchronousMotor>().OrderBy(m => m.Manufacturer).ToList();
            Assert.Equal(new[] { "Generic", "Mine" }, motors.Select(m => m.Manufacturer));
            Assert.Equal(new[] { false, true }, motors.Select(m => m.IsCustom));
            Assert.Equal(400, motors[0].Voltage);
        }

        // Custom process motors saved with a sensorless nominal current keep it when the save folder is read again.
        [Fact]
        public async Task CustomProcessMotors_KeepTheirSensorlessNominalCurrent()
        {
            var options = Options(allowUnsigned: false);
            options.AllowScanningForMotors = true;
            // A new folder each run, so no motors saved by earlier runs are read back.
            options.SavePath = Path.Combine(Path.GetTempPath(), "DeviceSupport.Tests.Sensorless." + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(options.SavePath);
            // The first build is over an empty save folder, so there are no custom motors yet.
            Assert.True(await DeviceSupportProvider.BuildAsync(options));

            // The builder's true argument makes custom motors; the casts fail if another kind is
            // built.
            var pm = (IPermanentMagnetProcessCustomMotor)new MechanicalDeviceBuilder(MechanicalDeviceType.PMProcessMotors, true) { Manufacturer = "Mine", Model = "PM" }.Build();
            var hybrid = (IHybridProcessCustomMotor)new MechanicalDeviceBuilder(MechanicalDeviceType.HybridProcessMotors, true) { Manufacturer = "Mine", Model = "Hybrid" }.Build();
            pm.CurrentNominalSensorless = 3.5m;
            hybrid.CurrentNominalSensorless = 2.5m;
            DeviceSupportProvider.MechanicalDeviceProvider.AddCustomDevices(new IMechanicalDevice[] { pm, hybrid });

            // Rebuilding reads the save folder again, so the currents below can only come from
            // what AddCustomDevices stored there.
            Assert.True(await DeviceSupportProvider.BuildAsync(options));
            Assert.Equal(3.5m, DeviceSupportProvider.MechanicalDeviceProvider.PermanentMagnetProcessMotors.Single(m => m.IsCustom).CurrentNominalSensorless);
            Assert.Equal(2.5m, DeviceSupportProvider.MechanicalDeviceProvider.HybridProcessMotors.Single(m => m.IsCustom).CurrentNominalSensorless);
            // Reached only if the asserts pass; otherwise the folder is left behind.
            Directory.Delete(options.SavePath, true);
        }

        // The project drive (043) with the test option in slot 1.
        private static async Task<(IDrive, IOption)> ProjectDriveWithTestOption()
        {
            // Unsigned data must be allowed so that product 2, the option, exists.
            Assert.True(await DeviceSupportProvider.BuildAsync(Options(allowUnsigned: true)));
            var provider = DeviceSupportProvider.DeviceProvider;
            // throwOnError is true, so a missing type or assembly fails the test here rather than
            // returning null.
            var drive = (IDrive)System.Activator.CreateInstance(System.Type.GetType("FenveZa.Services.Database.MarvinDeviceData.Drive, FenveZa.Services.Database.MarvinDeviceData", true));
            // Parameter types pick the non-public Initialise(IClassifier) overload. If it is
            // absent, GetMethod returns null and Invoke throws.
            drive.GetType().GetMethod("Initialise", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(IClassifier) }, null)
                .Invoke(drive, new object[] { provider.GetClassifier(9, 1) });
            // SetOption puts product 2 into slot 1 and returns the option placed there.
            return (drive, drive.SetOption(1, provider.GetClassifier(9, 2)));
        }

        // An option drive made over a parent project drive takes the slot's address on its own settings.
        [Fact]
        public async Task OptionDevice_MadeUnderAParent_LeavesTheParentsAddressAlone()
        {
            var (parent, _) = await ProjectDriveWithTestOption();
            // A separate device of product 2, not the one already in slot 1.
            var option = DeviceSupportProvider.DeviceProvider.GetDevice(DeviceSupportProvider.DeviceProvider.GetClassifier(9, 2));

            // Activator picks the constructor taking (device, parent, slot) from the argument
            // types.
            var optionDrive = System.Activator.CreateInstance(parent.GetType(), option, parent, 1);

            // The parent keeps slot 0 even though the option drive was made under it.
            Assert.Equal(0, ((FenveZa.Connection.IConnectionSettingsProvider)parent).Settings.Address.Slot);
            Assert.Equal(1, ((FenveZa.Connection.IConnectionSettingsProvider)optionDrive).Settings.Address.Slot);
        }

        /// <summary>
        /// UnderlyingDevice is read by reflection because it is not public.
        /// </summary>
        private static void Configured(IDrive drive) =>
            ((IDevicePluginSupport)drive.GetType().GetProperty("UnderlyingDevice", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(drive))
                .RaiseConfigurationStateChanged(ConfigurationState.Configured);

        // The drive health of a project drive with the test option in slot 1: the option's status parameter
        // (TestData/diagnostics/testoption, 15.1) is watched, and when it changes the slot's status is read again.
        [Fact]
        public async Task DriveHealth_RefreshesSlotStatus_WhenTheOptionsStatusParameterChanges()
        {
            var (drive, option) = await ProjectDriveWithTestOption();
            // As a connected drive's comms do once its menus are read: only then does drive health refresh.
            Configured(drive);

            // The health object is taken once and read again after the change, so its slot status
            // must update in place.
            var health = drive.GetDriveHealth();
            Assert.Equal("Ready", health.SlotHealth.Single(s => s.SlotNumber == 1).ActiveStatus.Caption);
            // The drive's 15.1 is set too; the next test shows that only the option's value is
            // read.
            drive.Parameter(15, 1).Value = new PValue(2m);
            option.Parameter(15, 1).Value = new PValue(2m);

            Assert.Equal("Safe stop", health.SlotHealth.Single(s => s.SlotNumber == 1).ActiveStatus.Caption);
        }

        // The option's status reference (15.1) is of the Core menu type, so the slot's status is the option's own
        // 15.1, not the drive's menu 15 (here left at 0).
        [Fact]
        public async Task DriveHealth_SlotStatusOfACoreReference_IsReadFromTheOption()
        {
            // The drive's own 15.1 stays at 0 here.
            var (drive, option) = await ProjectDriveWithTestOption();
            Configured(drive);

            var health = drive.GetDriveHealth();
            option.Parameter(15, 1).Value = new PValue(2m);

            // Safe stop follows from the option's 15.1 alone, since the drive's menu 15 was never
            // changed.
            Assert.Equal("Safe stop", health.SlotHealth.Single(s => s.SlotNumber == 1).ActiveStatus.Caption);
        }
    }
}
