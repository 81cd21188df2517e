/*
 * Holds the single volume scaling setting name.
 */
namespace RENLEZA.Aoi.Fields.F600.VolumeAndFlow
{
    public enum VolumeScalingField
    {
        CmdqVolumeScaling,
    }
}
