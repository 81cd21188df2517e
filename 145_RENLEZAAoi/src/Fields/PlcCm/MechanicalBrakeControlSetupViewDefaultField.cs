/*
 * Lists the default brake setup fields: position control during release, brake mode and motion
 * mode.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    public enum MechanicalBrakeControlSetupViewDefaultField
    {
        BcEnablePosCtlDuringBrakeRelease,
        BcMode,
        StdMotionMode
    }
}
