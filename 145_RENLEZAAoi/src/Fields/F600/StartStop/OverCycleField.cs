/*
 * Names the overcycle mode, the starts-per-hour limit, and the setpoint increment with its
 * maximum.
 */
namespace RENLEZA.Aoi.Fields.F600.StartStop
{
    public enum OverCycleField
    {
        CmdqOvercycleMode,
        CmdqOvercycleStartsPerHourLimit,
        CmdqOvercycleSetpointIncrement,
        CmdqOvercycleSetpointIncrementMax,
    }
}
