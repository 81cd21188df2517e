using System;
using System.Collections.Generic;
using System.Threading;
using Comms.Tests;
using DriveSimulator;
using FenveZa.Connection;
using FenveZa.Setup.Controls.Scope.TestMoves;
using FenveZa.Setup.Telemetry;
using Moq;
using Xunit;
using State = FenveZa.Setup.Controls.Scope.TestMoves.MotionProfileController.T_STATE;

namespace SetupControls.Tests
{
    /// <summary>The test moves' drive control against the drive stand-in on a free loopback port.</summary>
    public class TestMovesTests
    {
        [Fact]
        public void TakeControl_FollowsTheDriveEnableAndJogsThroughTheControlWord()
        {
            XDisplay.Ensure();
            TelemetryProvider.Init(new Mock<ITelemetryTraceManager> { DefaultValue = DefaultValue.Mock }.Object);
            SlowLink.Timeouts();
            int port = DriveFixture.FreePort();
            using (var drive = new Drive(port, "1234567890", "Drive stand-in"))
            {
                // Healthy but not enabled; the parameters the controller writes exist.
                drive.Set(10, 1, 1);
                drive.Set(6, 29, 0);
                foreach (var p in new[] { (6, 85), (6, 86), (1, 14), (1, 15), (1, 21), (1, 48), (1, 6), (3, 8), (6, 15) }) drive.Set(p.Item1, p.Item2, 0);
                drive.Start();

                var states = new List<State>();
                var controller = new MotionProfileController();
                controller.StateChanged += s => { lock (states) states.Add(s); };
                controller.TakeControl(null, FenveZa.CommsServer.Protocol.EthernetProtocol(), CommsAddress.CreateIPAddress("127.0.0.1", 0, port));

                Assert.True(WaitFor(() => controller.CurrentState == State.DriveDisabled));
                Assert.Equal(0x81, Value(drive, 6, 85));
                drive.Set(6, 29, 1);
                Assert.True(WaitFor(() => controller.CurrentState == State.Stopped));

                // A jog needs motion to be possible; it runs the drive through the control word override.
                controller.SetNextState(State.JogForward);
                Assert.True(WaitFor(() => Value(drive, 6, 85) == 0x83));
                Assert.Equal(2500, Value(drive, 1, 6));
                controller.ReleaseControl();
                Assert.True(WaitFor(() => controller.CurrentState == State.NoControl));
            }
        }

        private static int Value(Drive drive, int menu, int parameter) => drive.TryGet(menu, parameter, out int value) ? value : -1;

        private static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++) Thread.Sleep(100);
            return condition();
        }
    }
}
