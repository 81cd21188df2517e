/*
 * Names the PID 1 enable field as a single-member key.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.PidSetup
{
    public enum PidEnableField
    {
        Pid1Enable
    }
}
