using FenveZa.TorsaRex.Common;
using Xunit;

namespace Comms.Tests
{
    /// <summary>The engineering tools' DriveAccess (020) against the drive stand-in.</summary>
    [Collection("Drive")]
    public class DriveAccessTests
    {
        private readonly DriveFixture _drive;

        public DriveAccessTests(DriveFixture drive)
        {
            _drive = drive;
        }

        [Fact]
        public void ReadParameter_BlocksForTheValue_AndReportsAMissingOne()
        {
            var access = new DriveAccess();
            access.DefineCommsSettings(true, "127.0.0.1:" + _drive.Drive.Port, 0, 0, 0);
            access.ConnectToDrive();
            try
            {
                // The value read is available both as an integer and as a double.
                Assert.True(access.ReadParameter(DriveFixture.Menu, DriveFixture.Parameter));
                Assert.Equal(DriveAccess.ParameterAccessStatus.Okay, access.ResponseStatus);
                Assert.Equal(DriveFixture.Value, access.ReadResponseInt);
                Assert.Equal(DriveFixture.Value, access.ReadResponseDouble);

                // A missing parameter makes ReadParameter return false and sets DoesNotExist.
                Assert.False(access.ReadParameter(99, 99));
                Assert.Equal(DriveAccess.ParameterAccessStatus.DoesNotExist, access.ResponseStatus);
            }
            finally
            {
                access.DisconnectFromDrive();
            }
        }
    }
}
