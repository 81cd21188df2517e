/*
 * Names the dry well low-load mode, detect threshold and delay, restart delay, and maximum drive
 * reference band.
 */
namespace RENLEZA.Aoi.Fields.F600.DryWell
{
    public enum DryWellField
    {
        CmdqDryWellLowLoadMode,
        CmdqDryWellLowLoadDetectThreshold,
        CmdqDryWellLowLoadDetectDelay,
        CmdqDryWellLowLoadRestartDelay,
        CmdqMaxDriveRefBand,
    }
}
