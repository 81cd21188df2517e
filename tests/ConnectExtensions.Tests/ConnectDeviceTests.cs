using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading.Tasks;
using FenveZa.Connect.Extensions;
using FenveZa.Connect.Extensions.Impl;
using FenveZa.Core;
using FenveZa.Core.MEF;
using FenveZa.DeviceSupport;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Database.MarvinDeviceData;
using FenveZa.Services.Devices;
using FenveZa.Services.Devices.Database;
using FenveZa.Services.Parameters;
using FenveZa.Services.Parameters.ParameterManager.Merging;
using FenveZa.Setup.Telemetry;
using FenveZa.Virgo.Project.Slots.Management;
using Moq;
using Xunit;

namespace ConnectExtensions.Tests
{
    // A Connect view's drive (IConnectDevice as ConnectDeviceImpl wraps a project drive the device database makes): parameters are read and
    // written by number and by name, saved to a parameter file and loaded back through the parameter file service.
    public class ConnectDeviceTests
    {
        // Mono has no WPF: the device's Image property, its command lookup and the file service's message dialogs are
        // typed ImageSource, RoutedCommand and MessageBox enums, so one runtime stand-in of each WPF assembly with those
        // empty types is handed to every assembly that asks.
        private static readonly Lazy<Assembly> PresentationCore = new Lazy<Assembly>(() =>
            Wpf("PresentationCore", "System.Windows.Media.ImageSource", "System.Windows.Input.RoutedCommand"));
        private static readonly Lazy<Assembly> PresentationFramework = new Lazy<Assembly>(() =>
            Wpf("PresentationFramework", "System.Windows.MessageBoxResult", "System.Windows.MessageBoxButton", "System.Windows.MessageBoxImage"));

        private static Assembly Wpf(string name, params string[] types)
        {
            var ab = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(name + ", Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35"), AssemblyBuilderAccess.Run);
            var module = ab.DefineDynamicModule(name);
            foreach (var type in types)
            {
                if (type.StartsWith("System.Windows.MessageBox")) module.DefineEnum(type, TypeAttributes.Public, typeof(int)).CreateType();
                else module.DefineType(type, TypeAttributes.Public).CreateType();
            }
            return ab;
        }

        static ConnectDeviceTests()
        {
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
                e.Name.StartsWith("PresentationCore,") ? PresentationCore.Value : e.Name.StartsWith("PresentationFramework,") ? PresentationFramework.Value : null;
        }

        [Fact]
        public async Task ParametersWrittenAndRead_SavedToFileAndLoadedBack()
        {
            var folder = Path.Combine(Path.GetTempPath(), "ConnectExtensions.Tests", "DeviceSupport");
            Directory.CreateDirectory(folder);
            const string dll = "FenveZa.DeviceSupport.SampleDevices.dll";
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dll), Path.Combine(folder, dll), true);
            var options = BuildOptions.DefaultSecurity;
            options.ScanPaths.Add(folder);
            Assert.True(await DeviceSupportProvider.BuildAsync(options));
            var container = new CompositionContainer(new TypeCatalog(typeof(MarvinDeviceDatabase), typeof(SlotInspector), typeof(ParameterFileService), typeof(MergeManager)));
            var database = container.GetExportedValue<IDeviceDatabase>();
            var devices = new Mock<IDeviceManager>();
            devices.Setup(m => m.DeviceDatabases).Returns(new[] { database });
            container.ComposeExportedValue(devices.Object);
            SystemInstances.Initialise(container);
            SystemInstances.ServiceLocator = new MEFServiceLocator(container);
            TelemetryProvider.Init(new Mock<ITelemetryTraceManager> { DefaultValue = DefaultValue.Mock }.Object);
            IConnectDevice drive = ConnectDeviceImpl.Create(database.CreateFullDrive(DeviceSupportProvider.DeviceProvider.GetClassifier(5, 2)));
            var path = Path.Combine(Path.GetTempPath(), "ConnectDeviceTests.parfile");

            decimal speed = drive.ReadParameter(1, 6).AsDecimal - 1;
            Assert.Equal(ValueStatus.Ok, drive.WriteParameter(1, 6, new PValue(speed)));
            Assert.Equal(speed, drive.ReadParameter(drive.Parameter(1, 6).Name).AsDecimal);
            Assert.Equal(PValue.Unknown, drive.ReadParameter("NoSuchParameter"));
            Assert.Equal(ValueStatus.Failed, drive.WriteParameter("NoSuchParameter", new PValue(1)));
            Assert.Equal(ParameterFileStatus.Ok, drive.SaveParametersToFile(path));

            Assert.Equal(ValueStatus.Ok, drive.WriteParameter(drive.Parameter(1, 6).Name, new PValue(speed - 1)));
            Assert.Equal(LoadParametersFromFileResult.Success, drive.LoadParametersFromFile(path, ParameterFileLoadOptions.LoadSettings, out var error));
            Assert.Equal(speed, drive.ReadParameter(1, 6).AsDecimal);
            // Offline, no reset reaches a drive.
            Assert.False(drive.Reset());
            File.Delete(path);
        }
    }
}
