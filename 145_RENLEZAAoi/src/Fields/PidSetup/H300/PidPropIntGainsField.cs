/*
 * Names the H300 PID 1 proportional and integral gain fields.
 */
namespace RENLEZA.Aoi.Fields.PidSetup.H300
{
    public enum PidPropIntGainsField
    {
        Pid1ProportionalGain,
        Pid1IntegralGain
    }
}
