using Comms.Tests;
using FenveZa.TorsaRex.USBMouseGatewayTool;
using Xunit;

namespace TorsaRex.Tests
{
    [Collection("Drive")]
    public class USBMouseGatewayTests
    {
        private readonly DriveFixture _drive;

        public USBMouseGatewayTests(DriveFixture drive)
        {
            _drive = drive;
        }

        [Fact]
        public void ActiveGateway_WritesTheInputsPositionWithinItsRange_ToItsParameter()
        {
            var gateway = new MouseGateway(_drive.Access());
            var x = gateway.Input(MouseGateway.X);
            x.Menu = DriveFixture.Menu;
            x.Parameter = DriveFixture.WritableParameter;
            x.LowValue = 100;
            x.HighValue = 200;
            gateway.Comms.ConnectToDrive();
            try
            {
                // Not active: the level is shown, nothing is written.
                gateway.Move(x, 0.25);
                Assert.Equal("125", x.Level);
                Assert.True(_drive.Drive.TryGet(DriveFixture.Menu, DriveFixture.WritableParameter, out int value) && value == 0);

                gateway.Active = true;
                gateway.Check(x); // the stand-in reports no parameter range, so auto-range keeps the row's
                Assert.True(x.MenuParameterValid);
                Assert.Equal(new[] { 100, 200 }, new[] { x.LowValue, x.HighValue });
                Assert.True(gateway.Move(x, 0.5));
                Assert.True(_drive.Drive.TryGet(DriveFixture.Menu, DriveFixture.WritableParameter, out value) && value == 150);
                Assert.True(gateway.Move(x, 2));
                Assert.True(_drive.Drive.TryGet(DriveFixture.Menu, DriveFixture.WritableParameter, out value) && value == 200);

                // A parameter the drive does not have marks the row invalid.
                x.Parameter = 99;
                gateway.Check(x);
                Assert.False(x.MenuParameterValid);
                Assert.False(gateway.Move(x, 0));
            }
            finally
            {
                gateway.Comms.DisconnectFromDrive();
                _drive.Drive.Set(DriveFixture.Menu, DriveFixture.WritableParameter, 0);
            }
        }
    }
}
