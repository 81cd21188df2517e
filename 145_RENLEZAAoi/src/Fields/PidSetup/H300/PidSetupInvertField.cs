/*
 * Names the H300 PID 1 reference and feedback invert fields.
 */
namespace RENLEZA.Aoi.Fields.PidSetup.H300
{
    public enum PidSetupInvertField
    {
        Pid1RefInvert,
        Pid1FbkInvert
    }
}
