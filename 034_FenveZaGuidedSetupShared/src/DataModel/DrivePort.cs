/*
 * Pairs a drive's ID with its port count; both can be set.
 */
namespace FenveZa.GuidedSetup.Shared.DataModel
{
    public sealed class DrivePort
    {
        public int DriveID { get; set; }
        public int DrivePorts { get; set; }
    }
}
