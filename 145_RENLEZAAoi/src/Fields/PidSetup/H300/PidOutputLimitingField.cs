/*
 * Names the H300 PID 1 output upper and lower limit fields.
 */
namespace RENLEZA.Aoi.Fields.PidSetup.H300
{
    public enum PidOutputLimitingField
    {
        Pid1OutputUpperLimit,
        Pid1OutputLowerLimit
    }
}
