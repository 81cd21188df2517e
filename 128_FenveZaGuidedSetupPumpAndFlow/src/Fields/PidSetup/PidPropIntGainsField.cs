/*
 * Names the PID 1 proportional and integral gain fields, values 0 and 1.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.PidSetup
{
    public enum PidPropIntGainsField
    {
        Pid1ProportionalGain,
        Pid1IntegralGain
    }
}
