/*
 * Builds the device catalogue from the TestData folder beside the test assembly. It then
 * initialises Core with a DeviceServices instance and a mocked telemetry manager, and creates an
 * offline drive in RfcA mode whose values are read through BlockingComms from a simulated drive. A
 * DeviceMonitorCollection set up for that mode should report the simulated drive's trip and
 * under-voltage state, follow a status change on the next read while monitoring, and stop
 * following once monitoring stops.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Comms.Tests;
using FenveZa.CommsServer;
using FenveZa.Common.Devices;
using FenveZa.DeviceSupport;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Setup;
using FenveZa.Setup.Services.Communications.ECMP;
using FenveZa.Setup.Services.Devices;
using FenveZa.Setup.Services.Devices.Monitors;
using FenveZa.Setup.Services.Instances;
using FenveZa.Setup.Telemetry;
using Moq;
using Xunit;

namespace Setup.Tests
{
    // The drive setup workspace's monitor collection (068) on a drive (TestData/monitordrive.xdb) whose values come
    // from the drive stand-in, read through the setup's blocking comms (123) as a drive's value provider.
    public class DeviceMonitorCollectionTests
    {
        /// <summary>
        /// Adapts BlockingComms to IValueProvider for single reads only: each GetValue is a
        /// blocking read from the simulated drive, while writes, batch calls and slot providers are
        /// refused or return nothing.
        /// </summary>
        private sealed class StandInValues : IValueProvider
        {
            private readonly BlockingComms _comms;

            public StandInValues(BlockingComms comms) => _comms = comms;

            public bool State => true;
            /// <summary>
            /// A successful read gives the first returned value's integer data as a decimal PValue;
            /// any other response status gives a Disconnected value instead of throwing.
            /// </summary>
            public PValue GetValue(int menuNumber, int parameterNumber) =>
                _comms.Read(menuNumber, parameterNumber, out ECMPReadResponse response) == T_RESPONSE_STATUS.RESPONSE_OK
                    ? new PValue((decimal)response.ParameterValues[0].Value.INTData) : new PValue(ValueStatus.Disconnected);
            public ValueList GetValues(IEnumerable<ParameterNumber> parameters) => throw new NotSupportedException();
            public bool RequestValue(int menuNumber, int parameterNumber) => true;
            public bool RequestValues(IEnumerable<ParameterNumber> parameters) => true;
            /// <summary>
            /// Writes always report Error, so nothing the monitors do can change the simulated
            /// drive.
            /// </summary>
            public ValueStatus SetValue(int menuNumber, int parameterNumber, PValue value) => ValueStatus.Error;
            public ValueStatusList SetValues(IDictionary<ParameterNumber, PValue> parametersAndValues) => throw new NotSupportedException();
            public IValueProvider GetSlotValueProvider(int slotNumber) => null;
            /// <summary>
            /// These event accessors drop any handler, so values arrive only through GetValue and
            /// never as events.
            /// </summary>
            public event ParameterValueRequest ParameterValueReturn { add { } remove { } }
            public event ParameterValuesRequest ParameterValuesReturn { add { } remove { } }
        }

        [Fact]
        public async Task SetUpForTheDriveMode_ReportsTheStandInDrivesTripAndUnderVoltage()
        {
            using var fixture = new DriveFixture();
            fixture.Drive.Set(10, 40, 9);
            fixture.Drive.Set(10, 20, 3);
            // The SpeedFeedback monitor is expected to show this 1500 below.
            fixture.Drive.Set(3, 2, 1500);
            var options = new BuildOptions { AllowScanningForXdbs = true };
            // CodeBase gives the assembly's location as a URI, and LocalPath turns it into a file
            // path whose folder holds TestData.
            options.ScanPaths.Add(Path.Combine(Path.GetDirectoryName(new Uri(typeof(DeviceMonitorCollectionTests).Assembly.CodeBase).LocalPath), "TestData"));
            Assert.True(await DeviceSupportProvider.BuildAsync(options));
            var instances = new InstanceManager();
            instances.RegisterInstance<IDeviceServices>(new DeviceServices());
            Core.Initialise(instances, "Setup", "inst", "data", "devices", "progdata", "user", new Version(1, 0));
            // DefaultValue.Mock makes every member of the telemetry mock return further mocks
            // rather than null.
            TelemetryProvider.Init(new Mock<ITelemetryTraceManager> { DefaultValue = DefaultValue.Mock }.Object);
            var drive = Core.DeviceServices.CreateOfflineDevice(8, 8, DriveModes.RfcA);
            using var comms = new BlockingComms(Protocol.EthernetProtocol(), fixture.Address, 0);
            // From here on, the drive reads its values through the adapter above.
            drive.OpenValueProvider(new StandInValues(comms));

            var monitors = new DeviceMonitorCollection(drive);
            // SetupForMode chooses the monitors for the drive's mode and must run before
            // StartMonitoring; the OfType lookups below expect exactly one of each monitor.
            monitors.SetupForMode();
            monitors.StartMonitoring();
            var trip = monitors.OfType<DriveTripMonitor>().Single();
            var underVoltage = monitors.OfType<DriveUnderVoltageMonitor>().Single();

            // Closed loop (RFC-A): the speed feedback is monitored on the right, beside the drive state on the left.
            Assert.Equal("1500", monitors.OfType<ParameterMonitor>().Single(m => m.Parameter.Name == "SpeedFeedback").Value);
            Assert.True(trip.IsTripped);
            Assert.False(underVoltage.IsUnderVoltage);

            // The drive recovers into under-voltage; the comms' next read of its status reaches both monitors.
            fixture.Drive.Set(10, 40, 15);
            // GetValue makes a fresh read, and the monitors see its result while monitoring is on.
            drive.Parameter("DriveStatus").GetValue();
            Assert.False(trip.IsTripped);
            Assert.True(underVoltage.IsUnderVoltage);

            // Once stopped, the collection follows the drive no more.
            monitors.StopMonitoring();
            // After StopMonitoring the status changes again, yet the under-voltage monitor keeps
            // its last state.
            fixture.Drive.Set(10, 40, 4);
            drive.Parameter("DriveStatus").GetValue();
            Assert.True(underVoltage.IsUnderVoltage);
        }
    }
}
