using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using FenveZa.Common.Devices;
using FenveZa.Connection;
using FenveZa.DeviceSupport;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Setup;
using FenveZa.Setup.Services.Communications;
using FenveZa.Setup.Services.Devices;
using FenveZa.Setup.Services.Devices.EtherCAT;
using FenveZa.Setup.Services.Instances;
using FenveZa.Setup.Telemetry;
using Moq;
using Xunit;

namespace Setup.Tests
{
    // The startup list exporter as 018's start-up registers it (after the device services and comms operations),
    // run on an offline test drive (TestData/setupdrive.xdb) with no EtherCAT option fitted, so the original format.
    public class EtherCatStartupListTests
    {
        [Fact]
        public async Task Export_ListsWritableVisibleChangedDriveParameters_AsLittleEndianHexBySize()
        {
            var options = new BuildOptions { AllowScanningForXdbs = true };
            options.ScanPaths.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestData"));
            Assert.True(await DeviceSupportProvider.BuildAsync(options));
            var instances = new InstanceManager();
            instances.RegisterInstance<IDeviceServices>(new DeviceServices());
            instances.RegisterInstance(Mock.Of<IAppCommsOperations>());
            Core.Initialise(instances, "Setup", "inst", "data", "devices", "progdata", "user", new Version(1, 0));
            TelemetryProvider.Init(new Mock<ITelemetryTraceManager> { DefaultValue = DefaultValue.Mock }.Object);
            IEtherCATStartupListExporter exporter = new EtherCatStartupListExport();

            var drive = Core.DeviceServices.CreateOfflineDevice(9, 7, DriveModes.OpenLoop);
            // A serial drive: its parameter file saves as version 4, the only one ParameterFile loads back by default.
            ((IParameterFile)drive.ValueProvider).CommsAddress = new CommsAddress("1", 0, Protocol.RTU);
            drive.Parameter("SpeedLimit").Value = new PValue(1200m);
            drive.Parameter("Accel").Value = new PValue(70000m);
            drive.Parameter("Hidden").Value = new PValue(9m);
            var path = Path.GetTempFileName();
            exporter.SaveToEtherCatStartupList(drive, path);

            // P1.02 (16 bits) and P2.01 (32 bits) at 0x2000 + menu; the hidden P1.04 left out.
            var commands = XDocument.Load(path).Root.Element("CoE").Element("InitCmds").Elements("InitCmd").ToList();
            Assert.Equal(new[] { "8193/2/B004", "8194/1/70110100" },
                commands.Select(c => $"{c.Element("Index").Value}/{c.Element("SubIndex").Value}/{c.Element("Data").Value}"));
            Assert.All(commands, c => Assert.Equal("PS", c.Element("Transition").Value));
            Assert.Equal("Speed limit (S00.M01.P002) = 1200", commands[0].Element("Comment").Value);
            Assert.Equal(1200, drive.Parameter("SpeedLimit").Value.AsInt);

            // A drive left at its defaults has nothing to list: no file is written.
            drive.Default(drive.Region);
            var none = path + ".none";
            exporter.SaveToEtherCatStartupList(drive, none);
            Assert.False(File.Exists(none));
        }
    }
}
