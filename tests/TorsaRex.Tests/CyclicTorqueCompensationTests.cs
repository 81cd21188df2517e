using System;
using System.Threading;
using Comms.Tests;
using FenveZa.TorsaRex.CyclicTorqueCompensationTool;
using Xunit;

namespace TorsaRex.Tests
{
    [Collection("Drive")]
    public class CyclicTorqueCompensationTests
    {
        private readonly DriveFixture _drive;

        public CyclicTorqueCompensationTests(DriveFixture drive)
        {
            _drive = drive;
            var d = drive.Drive;
            d.Set(11, 70, 4300); d.Set(11, 84, 2); d.Set(4, 11, 0); d.Set(4, 65, 1);
            d.Set(97, 32, 0); d.Set(10, 2, 1); d.Set(97, 33, 1);
            d.Set(97, 34, (250 << 16) | 0xFF38); // sine 2.50, cosine -2.00
            for (int p = 77; p <= 88; p++) d.Set(4, p, 0);
            d.Set(4, 80, 2); d.Set(4, 81, 15); d.Set(4, 82, -3); // second CTC set is harmonic 2
        }

        private sealed class StopAfterFirst : IProgress<HarmonicTest.HarmonicData>
        {
            public CancellationTokenSource Cancel = new CancellationTokenSource();
            public HarmonicTest.HarmonicData Data;

            public void Report(HarmonicTest.HarmonicData value)
            {
                Data = value;
                Cancel.Cancel();
            }
        }

        [Fact]
        public void HarmonicTest_ReportsTheMeasuredHarmonicAndItsCtcSet_ThenTurnsTheTestOff()
        {
            var test = new HarmonicTest { MinHarmonic = 2, MaxHarmonic = 2 };
            var progress = new StopAfterFirst();
            var comms = _drive.Access();
            try
            {
                Assert.Equal("Test stopped by user", test.Run(comms, progress, progress.Cancel.Token));
            }
            finally
            {
                test.DisconnectComms(comms);
            }

            Assert.Equal(2, progress.Data.Harmonic);
            Assert.Equal(2, progress.Data.NextHarmonic);
            Assert.Equal(2.5, progress.Data.SinComponent);
            Assert.Equal(-2.0, progress.Data.CosComponent);
            Assert.Equal(15, progress.Data.SinParameter);
            Assert.Equal(-3, progress.Data.CosParameter);
            Assert.True(_drive.Drive.TryGet(97, 32, out int harmonicSelect));
            Assert.Equal(0, harmonicSelect);
        }

        [Fact]
        public void HarmonicTest_RefusesADriveThatCannotRunIt()
        {
            var cases = new[] { (11, 70, 4299, "Invalid firmware"), (11, 84, 1, "Invalid drive mode"), (4, 11, 2, "Invalid torque mode"), (4, 65, 3, "CTC not enabled"), (10, 2, 0, "Drive not enabled") };
            foreach (var (menu, parameter, value, message) in cases)
            {
                _drive.Drive.TryGet(menu, parameter, out int good);
                _drive.Drive.Set(menu, parameter, value);
                var comms = _drive.Access();
                try
                {
                    Assert.Equal(message, new HarmonicTest { MinHarmonic = 1, MaxHarmonic = 1 }.Run(comms, new Progress<HarmonicTest.HarmonicData>(), CancellationToken.None));
                }
                finally
                {
                    comms.DisconnectFromDrive();
                    _drive.Drive.Set(menu, parameter, good);
                }
            }
        }
    }
}
