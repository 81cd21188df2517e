/*
 * Holds the single H300 PID 1 differential gain field.
 */
namespace RENLEZA.Aoi.Fields.PidSetup.H300
{
    public enum PidDiffGainsField
    {
        Pid1DifferentialGain
    }
}
