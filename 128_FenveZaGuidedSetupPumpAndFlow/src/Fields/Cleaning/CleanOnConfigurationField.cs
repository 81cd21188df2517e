/*
 * Names the settings for the interval clean trigger and the load current clean trigger.
 */
using FenveZa.GuidedSetup.Shared.Attributes;

namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.Cleaning
{
    public enum CleanOnConfigurationField
    {
        CmdqCleanOnIntervalTime,
        CmdqCleanOnLoadCurrentLowThreshold,
        CmdqCleanOnLoadCurrentHighThreshold,
        CmdqCleanOnLoadCurrentDelay,
        
        /// <summary>
        /// This member carries a motor thermal attribute that selects ThermalTimeConstant1, unlike
        /// the Cmdq members before it.
        /// </summary>
        [MotorThermalTimeConstant(MotorThermalConstantType.ThermalTimeConstant1)]
        MotorThermalTimeConstant1
    }
}
