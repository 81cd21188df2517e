using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Threading.Tasks;
using FenveZa.Connect.Extensions;
using FenveZa.Connect.Extensions.Impl;
using FenveZa.Core;
using FenveZa.Core.MEF;
using FenveZa.DeviceSupport;
using FenveZa.GuidedSetup.PumpAndFlow.PageViewModels.PageDescriptors;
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
using ParameterViews.Tests;
using Xunit;

namespace ConnectExtensions.Tests
{
    // A Connect view's drive (IConnectDevice as ConnectDeviceImpl wraps a project drive the device database makes): parameters are read and
    // written by number and by name, saved to a parameter file and loaded back through the parameter file service.
    public class ConnectDeviceTests
    {
        // The device's Image property, its command lookup and the file service's message dialogs name WPF types.
        static ConnectDeviceTests() => Wpf.StandIn("PresentationCore:System.Windows.Media.ImageSource", "PresentationCore:System.Windows.Input.RoutedCommand",
            "PresentationFramework:enum System.Windows.MessageBoxResult", "PresentationFramework:enum System.Windows.MessageBoxButton", "PresentationFramework:enum System.Windows.MessageBoxImage");

        [Fact]
        public async Task ParametersWrittenAndRead_SavedToFileAndLoadedBack()
        {
            await SampleDevices.Catalogue();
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
            // Guided setups read its configuration by casting it (pump and flow's flow compensation page by the firmware version).
            Assert.Equal(drive.Version.Value >= 37000101, new FlowCompensationPageDescriptor(drive, null).IsPageApplicable());
            File.Delete(path);
        }
    }
}
