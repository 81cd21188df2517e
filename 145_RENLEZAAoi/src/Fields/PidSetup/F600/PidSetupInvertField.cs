/*
 * Names the F600 PID 1 reference and feedback invert fields.
 */
namespace RENLEZA.Aoi.Fields.PidSetup.F600
{
    public enum PidSetupInvertField
    {
        Pid1RefInvert,
        Pid1FbkInvert
    }
}
