/*
 * Two PID gain keys: proportional is 0 and integral is 1.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.PumpPID
{
    public enum PumpPIDGainsField
    {
        Pid1ProportionalGain,
        Pid1IntegralGain
    }
}
