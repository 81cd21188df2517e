/*
 * Runs AutoTune.PerformTune against a mocked IAutoTuneProxy whose drive exposes three selector
 * parameters, each starting at 7. The tests can then see what the tune writes to them during the
 * run and what it puts back afterwards. Callbacks on InitiateAutoTune either capture the selectors
 * mid-tune or set Cancel, to stand for the user stopping the tune.
 */
using System.Collections.Generic;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Setup.Controls.Tuning;
using FenveZa.Setup.Parameters;
using FenveZa.Setup.Services.Devices.Proxies;
using FenveZa.Setup.Telemetry;
using FenveZa.Setup.Tuning;
using Moq;
using Xunit;

namespace SetupControls.Tests
{
    public class AutoTuneTests
    {
        private readonly Dictionary<string, Mock<IParameter>> _selectors = new Dictionary<string, Mock<IParameter>>();
        private readonly Mock<IAutoTuneProxy> _proxy = new Mock<IAutoTuneProxy>();

        public AutoTuneTests()
        {
            TelemetryProvider.Init(new Mock<ITelemetryTraceManager> { DefaultValue = DefaultValue.Mock }.Object);
            var device = new Mock<IDevice>();
            foreach (var name in new[] { "ReferenceSelector", "PresetSelector", "PresetReference1" })
            {
                var parameter = new Mock<IParameter>();
                // SetupProperty makes Value a real read/write property, so the tune's writes are
                // kept and can be read back.
                parameter.SetupProperty(p => p.Value, new PValue(7));
                device.Setup(d => d.Parameter(name)).Returns(parameter.Object);
                _selectors[name] = parameter;
            }
            var drive = new Mock<IDriveProxy>();
            drive.Setup(d => d.BaseDevice).Returns(device.Object);
            // The tune reaches the drive's selector parameters through the proxy's _driveProxy and
            // its BaseDevice.
            _proxy.Setup(p => p._driveProxy).Returns(drive.Object);
            _proxy.Setup(p => p.AutoTuneEventHandled()).Returns(true);
        }

        private decimal Selector(string name) => _selectors[name].Object.Value.Value;

        [Fact]
        public void InertiaTune_RunsOnThePresetReferenceThenRestoresTheSelectors()
        {
            var during = new List<decimal>();
            // It.Ref<bool>.IsAny matches the ref argument whatever its value.
            _proxy.Setup(p => p.InitiateAutoTune(ref It.Ref<bool>.IsAny, T_AUTOTUNE.MechanicalLoad, true))
                .Callback(() => during.AddRange(new[] { Selector("ReferenceSelector"), Selector("PresetSelector"), Selector("PresetReference1") }));

            // .Result blocks until the tune's task completes.
            var ok = new AutoTune().PerformTune(_proxy.Object, T_AUTOTUNE.MechanicalLoad, true, false, true, true).Result;

            Assert.True(ok);
            // The values captured mid-tune differ from the starting 7s; afterwards the two
            // selectors checked are restored, while PresetSelector is not checked.
            Assert.Equal(new decimal[] { 3, 1, 0 }, during);
            Assert.Equal(7, Selector("ReferenceSelector"));
            Assert.Equal(7, Selector("PresetReference1"));
            // After the tune the inertia settings are reset and the autotune parameter is written
            // back to 0.
            _proxy.Verify(p => p.ResetInertiaTuneSettings(It.IsAny<bool>()));
            _proxy.Verify(p => p.WriteAutotune(0));
        }

        [Fact]
        public void CancelDuringTune_ClearsAutotuneAndReportsCancelled()
        {
            var autoTune = new AutoTune();
            // Cancel is set from inside InitiateAutoTune, so the tune only sees it after the drive
            // test has started.
            _proxy.Setup(p => p.InitiateAutoTune(ref It.Ref<bool>.IsAny, T_AUTOTUNE.STATIONARY, true))
                .Callback(() => autoTune.Cancel = true);

            var ok = autoTune.PerformTune(_proxy.Object, T_AUTOTUNE.STATIONARY, true, false, true, true).Result;

            Assert.False(ok);
            // A cancelled tune still writes 0 to autotune and sends the Cancelled status.
            _proxy.Verify(p => p.WriteAutotune(0));
            _proxy.Verify(p => p.SendStatus(T_AUTOTUNE_STATUS.Cancelled));
            // A stationary test leaves the reference selectors alone.
            Assert.Equal(7, Selector("ReferenceSelector"));
        }
    }
}
