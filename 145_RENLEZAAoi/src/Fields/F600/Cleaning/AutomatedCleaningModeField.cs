/*
 * Names the four clean-on enables: on start, on interval, on load current and on motor overload.
 */
namespace RENLEZA.Aoi.Fields.F600.Cleaning
{
    public enum AutomatedCleaningModeField
    {
        CmdqCleanOnStartEnable,
        CmdqCleanOnIntervalEnable,
        CmdqCleanOnLoadCurrentEnable,
        CmdqCleanOnMotorOverloadEnable
    }
}
