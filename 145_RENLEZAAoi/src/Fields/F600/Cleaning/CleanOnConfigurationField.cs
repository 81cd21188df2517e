/*
 * Names the clean interval time, the load current thresholds and delay, and motor thermal time
 * constant 1.
 */
namespace RENLEZA.Aoi.Fields.F600.Cleaning
{
    public enum CleanOnConfigurationField
    {
        CmdqCleanOnIntervalTime,
        CmdqCleanOnLoadCurrentLowThreshold,
        CmdqCleanOnLoadCurrentHighThreshold,
        CmdqCleanOnLoadCurrentDelay,
        MotorThermalTimeConstant1
    }
}
