/*
 * Names the clean-per-hour limit and its limit mode.
 */
namespace RENLEZA.Aoi.Fields.F600.Cleaning
{
    public enum CleanMonitoringField
    {
        CmdqCleanPerHourLimit,
        CmdqCleanPerHourLimitMode,
    }
}
