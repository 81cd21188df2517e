/*
 * Exercises the setup workspace's drive monitors against mocked devices and real Parameter
 * objects. Each test builds parameters, wires them to a mocked IDevice by name or by menu and
 * parameter number, and puts the monitors in a started Strip. It then changes parameter values and
 * checks how the monitors react. Removing a monitor or stopping the strip detaches it, so later
 * changes on the drive no longer reach it. Core, TelemetryProvider and the device catalogue are
 * process-wide, so each test initialises the ones its monitors touch, and parallel runs are turned
 * off for the whole assembly.
 */
using System;
using System.ComponentModel;
using FenveZa.Devices;
using FenveZa.Common.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Diagnostics;
using FenveZa.Diagnostics.Alarms;
using FenveZa.Setup.Tools;
using FenveZa.Setup;
using FenveZa.Setup.Services.Devices;
using FenveZa.Setup.Services.Instances;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Setup.Monitoring;
using FenveZa.Setup.Services.Devices.Monitors;
using FenveZa.Setup.Telemetry;
using Moq;
using Xunit;

// Core, the telemetry provider and the device catalogue are static: the tests here set them up in turn.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Setup.Tests
{
    // The drive setup workspace's monitor strip: monitors are added to a started MonitorCollection (100),
    // which starts each one, and follow the drive's parameters until they are removed.
    public class DeviceMonitorTests
    {
        /// <summary>
        /// Minimal concrete MonitorCollection; Save just reports success, so the tests need no
        /// storage behind the strip.
        /// </summary>
        private sealed class Strip : MonitorCollection
        {
            public override bool Save() => true;
        }

        [Fact]
        public void TripMonitor_RaisesTheTripTheDriveReports_UntilTheDriveRecoversOrTheMonitorIsRemoved()
        {
            // TelemetryProvider is static and keeps this manager for later tests;
            // DefaultValue.Mock makes any telemetry member touched while monitoring return further
            // mocks rather than null.
            TelemetryProvider.Init(new Mock<ITelemetryTraceManager> { DefaultValue = DefaultValue.Mock }.Object);
            // DriveStatus starts at 4, not the tripped value 9, so adding the monitor must not
            // raise a trip.
            var status = new Parameter(10, 101, new PValue(4m));
            var trip = new Parameter(10, 20, new PValue(0m));
            var drive = new Mock<IDevice>();
            drive.Setup(d => d.Parameter("DriveStatus")).Returns(status);
            drive.Setup(d => d.Parameter("Trip0")).Returns(trip);
            var strip = new Strip();
            strip.StartMonitoring();
            var monitor = new DriveTripMonitor(drive.Object);
            int raised = 0;
            // Counts only IsTripped notifications; the closing assertion expects four of them.
            monitor.PropertyChanged += (s, e) => raised += e.PropertyName == nameof(DriveTripMonitor.IsTripped) ? 1 : 0;
            strip.Add(monitor);

            // The drive reports a trip: Trip0 holds it, and only once DriveStatus shows 9 (tripped) is it raised.
            trip.MnemonicCaption = "OV";
            // A non-zero Trip0 on its own is not enough: IsTripped stays false while DriveStatus
            // still reads 4.
            trip.Value = new PValue(3m);
            Assert.False(monitor.IsTripped);
            status.Value = new PValue(9m);
            Assert.True(monitor.IsTripped);
            Assert.Equal("OV", monitor.CurrentTripText);

            // Clearing Trip0 drops the trip even though DriveStatus still reads 9; writing 3 again
            // re-raises it, which is the third IsTripped change counted.
            trip.Value = new PValue(0m);
            Assert.False(monitor.IsTripped);
            trip.Value = new PValue(3m);
            // Removing the monitor from the started strip clears IsTripped (the fourth change) and
            // detaches it, so the later DriveStatus write of 9 raises nothing.
            strip.Remove(monitor);
            Assert.False(monitor.IsTripped);
            status.Value = new PValue(9m);
            Assert.False(monitor.IsTripped);
            // Four changes in all: raised on status 9, cleared on Trip0 0, raised again on Trip0
            // 3, cleared on removal.
            Assert.Equal(4, raised);
        }
    
        // The strip's left-docked drive-state monitors on a GT8 drive: under-voltage follows DriveStatus 15, active
        // follows bit 0 of the sequencer inputs, and the active monitor disables the drive through the control word
        // override and DriveEnable, and enables it again.
        [Fact]
        public void UnderVoltageAndActiveMonitors_FollowTheDrive_AndTheActiveMonitorDisablesAndEnablesIt()
        {
            // Core is static and shared with other tests; this one initialises it with a manager
            // that holds only DeviceServices.
            var instances = new InstanceManager();
            instances.RegisterInstance<IDeviceServices>(new DeviceServices());
            Core.Initialise(instances, "Setup", "inst", "data", "devices", "progdata", "user", new System.Version(1, 0));
            var status = new Parameter(10, 101, new PValue(15m));
            // Sequencer inputs 5 has bit 0 set, so the drive starts active; the later value 4
            // clears bit 0.
            var inputs = new Parameter(6, 11, new PValue(5m));
            // DriveEnable, the override enable (6.86) and the override word (6.85) start at 1, 0
            // and 9, so the later assertions show exactly what DisableDrive and EnableDrive wrote.
            var enable = new Parameter(6, 15, new PValue(1m));
            var overrideEnable = new Parameter(6, 86, new PValue(0m));
            var overrideWord = new Parameter(6, 85, new PValue(9m));
            var drive = new Mock<IDevice>();
            drive.Setup(d => d.Classifier).Returns(new Classifier(0, 1, -1));
            drive.Setup(d => d.Parameter("DriveStatus")).Returns(status);
            drive.Setup(d => d.Parameter("SeqStateMachineInputs")).Returns(inputs);
            drive.Setup(d => d.Parameter("DriveEnable")).Returns(enable);
            // The override parameters are looked up by menu and parameter number rather than by
            // name, so they are set up on that overload.
            drive.Setup(d => d.Parameter(6, 86)).Returns(overrideEnable);
            drive.Setup(d => d.Parameter(6, 85)).Returns(overrideWord);
            var underVoltage = new DriveUnderVoltageMonitor(drive.Object);
            var active = new DriveActiveMonitor(drive.Object);
            // The collection initializer adds both monitors before StartMonitoring, so starting
            // the strip starts them and they read the initial values at once.
            var strip = new Strip { underVoltage, active };
            strip.StartMonitoring();

            // The initial DriveStatus of 15 means under-voltage, and the monitor supplies a
            // non-empty text for it.
            Assert.True(underVoltage.IsUnderVoltage);
            Assert.NotEmpty(underVoltage.MonitorText);
            Assert.True(active.IsDriveActive);
            // Both parameters change after the start, so the monitors are shown to follow live
            // changes and not just the starting values.
            status.Value = new PValue(4m);
            inputs.Value = new PValue(4m);
            Assert.False(underVoltage.IsUnderVoltage);
            Assert.False(active.IsDriveActive);

            // DisableDrive returns true and writes 2 to the override enable, 0 to the override
            // word and 0 to DriveEnable.
            Assert.True(active.DisableDrive());
            Assert.Equal(new[] { 2m, 0m, 0m }, new[] { overrideEnable.Value.Value, overrideWord.Value.Value, enable.Value.Value });
            // EnableDrive puts the override enable back to 0 and DriveEnable back to 1, and clears
            // MonitorDisabledDrive; the override word is not checked afterwards.
            active.EnableDrive();
            Assert.False(active.MonitorDisabledDrive);
            Assert.Equal(new[] { 0m, 1m }, new[] { overrideEnable.Value.Value, enable.Value.Value });
        }
    
        // A parameter the user pins to the strip shows its value with its unit while monitored, marks a failed read,
        // and ignores the drive once stopped.
        [Fact]
        public void ParameterMonitor_ShowsTheValueWithUnit_FlagsAFailedRead_AndIgnoresChangesWhenStopped()
        {
            // The unit symbol is appended after a space in the monitor's Value text.
            var speed = new Parameter(1, 6, new PValue(1500m)) { UnitSymbol = "rpm" };
            var monitor = new ParameterMonitor(speed);
            var strip = new Strip();
            strip.StartMonitoring();
            // The monitor is added after the strip has started, so Add itself starts it.
            strip.Add(monitor);

            speed.Value = new PValue(1200m);
            Assert.Equal("1200 rpm", monitor.Value);
            // A value carrying a Disconnected status counts as a failed read: State becomes Failed
            // and Value keeps the last good text.
            speed.Value = new PValue(ValueStatus.Disconnected);
            Assert.Equal(MonitorState.Failed, monitor.State);
            Assert.Equal("1200 rpm", monitor.Value);
            // Once the strip is stopped, State is Idle and changes on the parameter no longer
            // reach the monitor, so 900 is never shown.
            strip.StopMonitoring();
            speed.Value = new PValue(900m);
            Assert.Equal(MonitorState.Idle, monitor.State);
            Assert.Equal("1200 rpm", monitor.Value);
        }

        // The encoder nameplate monitor of an online drive asks for the nameplate file when the feedback
        // initialised bit sets, and to clear it when the bit clears.
        [Fact]
        public void NameplateMonitor_RequeriesAndClearsTheNameplateFile_OnFeedbackInitialisedEdges()
        {
            // The values written later are 0, 1, 3, 2: bit 0 sets on the first write, stays set on
            // the second and clears on the third.
            var initialised = new Parameter(3, 76, new PValue(0m));
            var drive = new Mock<IDevice>();
            drive.Setup(d => d.OnlineState).Returns(OnlineState.Online);
            // The monitor reads parameters through IDeviceParameterAccessor, so the same mock is
            // given that interface with As, and both 3.76 and 11.100 are served from it.
            var accessor = drive.As<IDeviceParameterAccessor>();
            accessor.Setup(d => d.Parameter(3, 76)).Returns(initialised);
            accessor.Setup(d => d.Parameter(11, 100)).Returns(new Parameter(11, 100, new PValue(1m)));
            var monitor = new EncoderNameplateMonitor(drive.Object);
            var events = new System.Collections.Generic.List<string>();
            monitor.RequeryNameplateFile += (s, e) => events.Add("requery" + e.PositionInterface);
            monitor.ClearNameplateFile += (s, e) => events.Add("clear" + e.PositionInterface);
            // The strip is created and started in one expression and nothing else keeps a
            // reference to it, yet the monitor stays running, as State confirms.
            new Strip { monitor }.StartMonitoring();

            // Exactly one requery and one clear, both for interface 0, are expected, so the 1→3
            // write raises nothing even though it changes bit 1.
            initialised.Value = new PValue(1m);
            initialised.Value = new PValue(3m);
            initialised.Value = new PValue(2m);
            Assert.Equal(MonitorState.Running, monitor.State);
            Assert.Equal(new[] { "requery0", "clear0" }, events);
        }
    
        // The strip's drive status shows, in priority order, offline, the active trip, an alarm, or the status.
        [Fact]
        public void StatusAndAlarmsMonitor_ShowsTripBeforeAlarmBeforeStatus_AndOfflineOnceDisconnected()
        {
            // Same static telemetry setup as the trip test, because TelemetryProvider is shared.
            TelemetryProvider.Init(new Mock<ITelemetryTraceManager> { DefaultValue = DefaultValue.Mock }.Object);
            var device = new Mock<IDevice>();
            device.Setup(d => d.OnlineState).Returns(OnlineState.Online);
            var health = new Mock<IDriveHealth>();
            // Moq auto-mocks the nested ActiveStatus and ActiveTrip objects, so only their Caption
            // and Id need setting up here.
            health.Setup(h => h.ActiveStatus.Caption).Returns("Ready");
            health.Setup(h => h.ActiveStatus.Id).Returns(4);
            // One active alarm captioned Hot; its caption is what the monitor shows while the
            // alarm flag is set.
            health.Setup(h => h.ActiveAlarms).Returns(new[] { Mock.Of<IAlarm>(a => a.Caption == "Hot") });
            health.Setup(h => h.ActiveTrip.Caption).Returns("OV");
            var workspace = new Mock<IWorkspaceDrive>();
            workspace.Setup(w => w.Device).Returns(device.Object);
            workspace.Setup(w => w.DriveHealth).Returns(health.Object);
            var monitor = new DriveStatusAndAlarmsMonitor(workspace.Object);
            new Strip { monitor }.StartMonitoring();
            // Shown joins ActiveState and DriveStatusText, so one string checks both.
            string Shown() => monitor.ActiveState + ":" + monitor.DriveStatusText;

            // Online, with IsAlarmActive and IsTripped both at the mock's default of false, the
            // monitor shows the status caption.
            Assert.Equal("Ok:Ready", Shown());
            health.Setup(h => h.IsAlarmActive).Returns(true);
            // Changing the setup alone is not announced; Raise fires PropertyChanged on the health
            // mock so the monitor rereads the flag.
            health.Raise(h => h.PropertyChanged += null, new PropertyChangedEventArgs(nameof(IDriveHealth.IsAlarmActive)));
            Assert.Equal("Alarm:Hot", Shown());
            // With both flags set, the trip wins over the alarm.
            health.Setup(h => h.IsTripped).Returns(true);
            health.Raise(h => h.PropertyChanged += null, new PropertyChangedEventArgs(nameof(IDriveHealth.IsTripped)));
            Assert.Equal("Trip:OV", Shown());
            // The device is marked disconnected before StopMonitoring, and after stopping the
            // monitor shows Offline.
            device.Setup(d => d.OnlineState).Returns(OnlineState.Disconnected);
            monitor.StopMonitoring();
            Assert.Equal(StatusAndAlarmsState.Offline, monitor.ActiveState);
            // Starting and stopping the monitor switched health monitoring on with
            // SetMonitoring(true) and then cleared it.
            health.Verify(h => h.SetMonitoring(true));
            health.Verify(h => h.ClearMonitoring());
        }
    }
}
