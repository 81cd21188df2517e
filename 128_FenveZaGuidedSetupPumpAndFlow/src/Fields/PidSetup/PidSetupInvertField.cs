/*
 * Names the PID 1 reference invert and feedback invert fields.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.PidSetup
{
    public enum PidSetupInvertField
    {
        Pid1RefInvert,
        Pid1FbkInvert
    }
}
