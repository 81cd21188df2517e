using Comms.Tests;
using FenveZa.TorsaRex.Common;

namespace TorsaRex.Tests
{
    internal static class DriveAccessHelper
    {
        /// <summary>A tool's drive access pointed at the drive stand-in.</summary>
        public static DriveAccess Access(this DriveFixture fixture)
        {
            var access = new DriveAccess();
            access.DefineCommsSettings(true, "127.0.0.1:" + fixture.Drive.Port, 0, 0, 0);
            access.DriveOnlineInConnect = true;
            return access;
        }
    }
}
