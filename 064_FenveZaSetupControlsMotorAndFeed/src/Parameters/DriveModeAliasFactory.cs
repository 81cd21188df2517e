using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.Devices;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Parameters
{
    /// <summary>
    /// Makes the drive mode alias of a drive: its current mode's, or, when the drive is in a mode it does not
    /// offer (no mode yet, or one unknown here), all the modes it offers combined.
    /// </summary>
    public static class DriveModeAliasFactory
    {
        public static DriveModeAlias CreateDriveModeAlias(IDrive drive)
        {
            var offered = (drive.Modes ?? Enumerable.Empty<IMode>()).Select(m => (DriveModes)(int)m.Value).ToList();
            var mode = drive.Mode == null ? DriveModes.None : (DriveModes)(int)drive.Mode.Value;

            if (offered.Contains(mode) || offered.Count == 0)
            {
                return new DriveModeAlias(mode);
            }

            return new CombinedDriveModeAlias(offered);
        }
    }
}
