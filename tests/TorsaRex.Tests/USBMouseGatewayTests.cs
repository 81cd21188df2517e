using Comms.Tests;
using FenveZa.TorsaRex.USBMouseGatewayTool;
using Xunit;

namespace TorsaRex.Tests
{
    /// <summary>The gateway's rows on the drive stand-in started as the sample M700.</summary>
    [Collection("Drive")]
    public class USBMouseGatewayTests
    {
        private readonly DriveFixture _drive;

        public USBMouseGatewayTests(DriveFixture drive)
        {
            _drive = drive;
            drive.Drive.LoadProduct(0, 1);
        }

        // A row mapped to the first CTC set's sine (4.78, -100.00 to 100.00) takes that range from the drive, in its
        // units (hundredths), and writes the input's position within it while the gateway is active.
        [Fact]
        public void ActiveGateway_WritesTheInputsPositionWithinTheParametersRange()
        {
            var gateway = new MouseGateway(_drive.Access());
            var x = gateway.Input(MouseGateway.X);
            x.Menu = 4;
            x.Parameter = 78;
            gateway.Comms.ConnectToDrive();
            try
            {
                // Not active: the level is shown, nothing is written.
                gateway.Move(x, 0.25);
                Assert.Equal("25", x.Level);
                Assert.True(_drive.Drive.TryGet(4, 78, out int value) && value == 150);

                gateway.Active = true;
                gateway.Check(x);
                Assert.True(x.MenuParameterValid);
                Assert.Equal(new[] { -10000, 10000 }, new[] { x.LowValue, x.HighValue });
                Assert.True(gateway.Move(x, 0.75));
                Assert.True(_drive.Drive.TryGet(4, 78, out value) && value == 5000);
                Assert.True(gateway.Move(x, 2));
                Assert.True(_drive.Drive.TryGet(4, 78, out value) && value == 10000);

                // With auto-range off the row keeps its own range; a parameter the drive does not have marks it invalid.
                x.AutoRangeEnabled = false;
                x.LowValue = 0;
                x.HighValue = 100;
                gateway.Check(x);
                Assert.Equal(new[] { 0, 100 }, new[] { x.LowValue, x.HighValue });
                x.Parameter = 99;
                gateway.Check(x);
                Assert.False(x.MenuParameterValid);
                Assert.False(gateway.Move(x, 0));
            }
            finally
            {
                gateway.Comms.DisconnectFromDrive();
            }
        }
    }
}
