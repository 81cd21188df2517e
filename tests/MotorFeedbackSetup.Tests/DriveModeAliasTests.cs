using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.DeviceSupport;
using FenveZa.Setup.Controls.MotorAndFeedback.Parameters;
using Xunit;

namespace MotorFeedbackSetup.Tests
{
    [Collection("Drive")]
    public class DriveModeAliasTests
    {
        // A project drive of the sample GT8 M700 (open loop, RFC-A, RFC-S and Regen) as 043's device database makes it.
        private static async Task<IDrive> ProjectDrive()
        {
            await FeedbackSetupTests.Drive();
            var provider = DeviceSupportProvider.DeviceProvider;
            var drive = (IDrive)Activator.CreateInstance(Type.GetType("FenveZa.Services.Database.MarvinDeviceData.Drive, FenveZa.Services.Database.MarvinDeviceData", true));
            drive.GetType().GetMethod("Initialise", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(IClassifier) }, null)
                .Invoke(drive, new object[] { provider.GetClassifier(0, 1) });
            return drive;
        }

        [Fact]
        public async Task Factory_NamesTheModeTheDriveIsIn_AndACombinedAliasEveryModeItOffersOnce()
        {
            var drive = await ProjectDrive();
            var offered = drive.Modes.Select(m => (DriveModes)(int)m.Value).ToList();
            Assert.Equal(new[] { 1, 2, 3, 4 }, offered.Select(m => (int)m).ToArray());

            // The drive is made in open loop, one of its modes: that mode's names alone.
            var alias = DriveModeAliasFactory.CreateDriveModeAlias(drive);
            Assert.IsNotType<CombinedDriveModeAlias>(alias);
            Assert.Equal(new[] { (int)DriveModes.OpenLoop }, alias.Modes.Select(m => (int)m).ToArray());
            Assert.Equal(new[] { ParameterNames.LowFreqVoltageBoost }, alias.GetSummaryParameters());
            Assert.DoesNotContain(ParameterNames.Ld, alias.GetAutotuneParameters());

            // A drive in none of its modes gets them all: each mode's names once (RFC-A and RFC-S share the
            // current-loop gains).
            var combined = new CombinedDriveModeAlias(offered);
            Assert.Equal(offered, combined.Modes);
            var autotune = combined.GetAutotuneParameters();
            Assert.Equal(autotune.Distinct().Count(), autotune.Count);
            Assert.Contains(ParameterNames.Ld, autotune);
            Assert.Contains(ParameterNames.TransientInductance, autotune);
            Assert.Contains(ParameterNames.SensorlessModeFilter, combined.GetAdvancedParameters());
        }
    }
}
