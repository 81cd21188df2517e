/*
 * Names the F600 PID 1 proportional and integral gain fields.
 */
namespace RENLEZA.Aoi.Fields.PidSetup.F600
{
    public enum PidPropIntGainsField
    {
        Pid1ProportionalGain,
        Pid1IntegralGain
    }
}
