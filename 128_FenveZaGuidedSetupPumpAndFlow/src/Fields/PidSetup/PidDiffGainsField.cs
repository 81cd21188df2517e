/*
 * Names the PID 1 differential gain; the proportional and integral gains are in
 * PidPropIntGainsField.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.PidSetup
{
    public enum PidDiffGainsField
    {
        Pid1DifferentialGain
    }
}
