/*
 * Holds the single F600 PID 1 differential gain field.
 */
namespace RENLEZA.Aoi.Fields.PidSetup.F600
{
    public enum PidDiffGainsField
    {
        Pid1DifferentialGain
    }
}
