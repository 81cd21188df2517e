using System;
using System.Collections.Generic;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Setup;
using FenveZa.Setup.Services.Devices;
using FenveZa.Setup.Services.Devices.Proxies;
using FenveZa.Setup.Services.Instances;
using FenveZa.Setup.Tuning;
using FenveZa.Slots;
using Moq;
using Parameters.Tests;
using Xunit;

namespace Setup.Tests
{
    // The auto-tune screen asks Core.DeviceServices (registered as the Connect start-up does) for the drive's
    // auto-tune proxy, which takes control of the drive, starts the tune and hands control back.
    public class DeviceProxyTests
    {
        [Fact]
        public void Gt8AutoTune_TakesControl_StartsTheTestInReverse_AndHandsControlBack()
        {
            var instances = new InstanceManager();
            instances.RegisterInstance<IDeviceServices>(new DeviceServices());
            Core.Initialise(instances, "Setup", "inst", "data", "devices", "progdata", "user", new System.Version(1, 0));
            var drive = new TestDevice((6, 86, 0m, 0m), (6, 85, 0m, 0m), (6, 42, 5m, 0m), (6, 43, 0m, 0m), (5, 12, 0m, 0m));
            drive.Classifier = new Classifier(0, 1, -1);
            decimal Value(int menu, int number) => drive.Parameter(menu, number).Value.Value;

            var proxy = Core.DeviceServices.GetDeviceProxy<IAutoTuneProxy>(drive);
            var statuses = new List<T_AUTOTUNE_STATUS>();
            proxy.AutoTuneStatusChanged += (s, e) => statuses.Add(e.Status);

            // Control word override on with user programs stopped (2); enable, not-stop and auto bits (1 + 64 + 128).
            Assert.True(proxy.GetDriveControl(true, true));
            Assert.Equal(new[] { 2m, 193m }, new[] { Value(6, 86), Value(6, 85) });
            bool ok = true;
            Assert.True(proxy.InitiateAutoTune(ref ok, T_AUTOTUNE.ROTATING, false));
            Assert.Equal(new[] { 2m, 201m }, new[] { Value(5, 12), Value(6, 85) });
            Assert.Equal(T_AUTOTUNE_STATUS.STARTED, Assert.Single(statuses));

            Assert.True(proxy.RelinquishDriveControl(true));
            Assert.Equal(new[] { 0m, 0m, 1m, 0m }, new[] { Value(6, 86), Value(6, 85), Value(6, 43), Value(6, 42) });
        }

        // A drive with an EtherCAT module in slot 1.
        private sealed class SlottedDevice : TestDevice, IDevice
        {
            public SlottedDevice(IDevice module, params (int menu, int param, decimal value, decimal def)[] parameters) : base(parameters) =>
                Slots = new[] { Mock.Of<ISlot>(s => s.Number == 1 && s.Device == module) };

            public new IEnumerable<ISlot> Slots { get; }
        }

        [Fact]
        public void Gt8AutoTune_WhoseChecksFailed_DoesNotTakeControlOfTheDrive_WhenItsEtherCATModuleHeldControl()
        {
            var instances = new InstanceManager();
            instances.RegisterInstance<IDeviceServices>(new DeviceServices());
            Core.Initialise(instances, "Setup", "inst", "data", "devices", "progdata", "user", new System.Version(1, 0));
            var module = Mock.Of<IDevice>(d => d.Classifier == new Classifier(DeviceType.Option, 400, 435, -1, null, null));
            // 15.33 is 0: the EtherCAT module in slot 1 holds drive control.
            var drive = new SlottedDevice(module, (6, 86, 0m, 0m), (6, 85, 0m, 0m), (15, 33, 0m, 0m));
            drive.Classifier = new Classifier(0, 1, -1);
            decimal Value(int menu, int number) => drive.Parameter(menu, number).Value.Value;

            var proxy = Core.DeviceServices.GetDeviceProxy<IAutoTuneProxy>(drive);

            // The auto-tune's checks of the drive failed (ok is false): the module's control is taken back, but the control
            // word override is left off and the drive is not enabled.
            Assert.False(proxy.GetDriveControl(false, true));
            Assert.Equal(new[] { 0m, 0m, 1m }, new[] { Value(6, 86), Value(6, 85), Value(15, 33) });
        }
    }
}
