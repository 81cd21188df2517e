using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Setup.Controls.Scope.Tabs.Tuning.Models;
using Moq;
using Xunit;

namespace SetupControls.Tests
{
    /// <summary>The scope tuning tab's speed loop (066) on a drive whose motor inertia is not yet known.</summary>
    public class TuningSpeedLoopTests
    {
        [Fact]
        public void BandwidthSetup_IsBlockedAndRefused_UntilTheMotorInertiaIsKnown()
        {
            var method = new Parameter(3, 17, new PValue(0m));
            var inertia = new Parameter(3, 18, new PValue(0m));
            var bandwidth = new Parameter(3, 20, new PValue(100m)) { Default = new PValue(100m) };
            var drive = new Mock<IDevice>();
            drive.Setup(d => d.Parameter(3, 17)).Returns(method);
            drive.Setup(d => d.Parameter(3, 18)).Returns(inertia);
            drive.Setup(d => d.Parameter(3, 20)).Returns(bandwidth);
            var speedLoop = new TuningSpeedLoopModel(drive.Object);

            Assert.False(speedLoop.Bandwidth.IsEnabled);
            Assert.Single(speedLoop.Errors);
            speedLoop.Bandwidth.IsBandwidthSetup = true;
            Assert.True(speedLoop.Bandwidth.IsManualSetup);

            // Once the inertia is measured the block lifts, and the setup starts from the preset bandwidth.
            inertia.Value = new PValue(2m);
            Assert.True(speedLoop.Bandwidth.IsEnabled);
            Assert.Empty(speedLoop.Errors);
            speedLoop.Bandwidth.IsBandwidthSetup = true;
            Assert.Equal(new[] { 1m, 70m }, new[] { method.Value.Value, bandwidth.Value.Value });

            // Disposed, the model no longer follows the drive.
            speedLoop.Dispose();
            inertia.Value = new PValue(0m);
            Assert.Empty(speedLoop.Errors);
        }
    }
}
