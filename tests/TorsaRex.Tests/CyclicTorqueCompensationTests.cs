using System;
using System.Linq;
using System.Threading;
using Comms.Tests;
using FenveZa.TorsaRex.CyclicTorqueCompensationTool;
using Xunit;
using DriveParam = FenveZa.TorsaRex.CyclicTorqueCompensationTool.PhaseShiftTest.DriveParam;

namespace TorsaRex.Tests
{
    /// <summary>The tool's harmonic and phase-shift tests on the drive stand-in started as the sample M700.</summary>
    [Collection("Drive")]
    public class CyclicTorqueCompensationTests
    {
        private readonly DriveFixture _drive;

        public CyclicTorqueCompensationTests(DriveFixture drive)
        {
            _drive = drive;
            drive.Drive.LoadProduct(0, 1);
            drive.Drive.Set(11, 84, 2); // started in RFC-A
            drive.Drive.Set(10, 2, 1);  // and running
        }

        /// <summary>
        /// This progress sink keeps the first harmonic reading and then cancels the run, so Run
        /// ends with the stopped-by-user message after a single report.
        /// </summary>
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

        // The harmonic test measures harmonic 2 (the drive's result: sine 2.50, cosine -2.00) beside the drive's CTC set
        // for it (the first: 1.50, -0.75) and turns the test off; the phase-shift test reads the speed loop the phase
        // estimate is computed from, in the drive's units.
        [Fact]
        public void HarmonicAndPhaseShiftTests_EndWithTheDrivesValues()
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

            Assert.Equal(new[] { 2, 2 }, new[] { progress.Data.Harmonic, progress.Data.NextHarmonic });
            Assert.Equal(new[] { 2.5, -2.0, 1.5, -0.75 }, new[] { progress.Data.SinComponent, progress.Data.CosComponent, progress.Data.SinParameter, progress.Data.CosParameter });
            Assert.True(_drive.Drive.TryGet(97, 32, out int harmonicSelect));
            Assert.Equal(0, harmonicSelect);

            // This switches 11.84 from the constructor's 2 to 3 before the phase-shift read; the
            // next test's constructor sets 2 again.
            _drive.Drive.Set(11, 84, 3);
            var phaseShift = new PhaseShiftTest();
            comms = _drive.Access();
            try
            {
                Assert.Equal("Success", phaseShift.Read(comms, CancellationToken.None));
            }
            finally
            {
                phaseShift.Disconnect(comms);
            }

            // The values are read back through GetParameterValue in the listed order, one per
            // DriveParam member.
            Assert.Equal(new[] { 0.03, 0.1, 0, 0.001, 0, 1.6, 16, 3, 0, 10 }, new[] { DriveParam.SpeedControllerProportionalGainKp1, DriveParam.SpeedControllerIntegralGainKi1,
                DriveParam.SpeedControllerDifferentialFeedbackGainKd1, DriveParam.MotorAndLoadInertia, DriveParam.CurrentReferenceFilter1TimeConstant, DriveParam.TorquePerAmp,
                DriveParam.FullScaleCurrentKc, DriveParam.DriveMode, DriveParam.AMCSampleRate, DriveParam.AMCPositionControlLoopKpGain }.Select(phaseShift.GetParameterValue));
        }

        [Fact]
        public void HarmonicTest_RefusesADriveThatCannotRunIt()
        {
            // Each case makes exactly one parameter wrong and gives the message Run must return
            // for it.
            var cases = new[] { (11, 70, 4299, "Invalid firmware"), (11, 84, 1, "Invalid drive mode"), (4, 11, 2, "Invalid torque mode"), (4, 65, 3, "CTC not enabled"), (10, 2, 0, "Drive not enabled") };
            foreach (var (menu, parameter, value, message) in cases)
            {
                // The current value is saved first and written back in the finally block, so later
                // cases and tests see a drive that can run.
                _drive.Drive.TryGet(menu, parameter, out int good);
                _drive.Drive.Set(menu, parameter, value);
                var comms = _drive.Access();
                try
                {
                    // Each case uses a new HarmonicTest limited to harmonic 1, with a plain
                    // Progress sink; the run must end with the case's message.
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
