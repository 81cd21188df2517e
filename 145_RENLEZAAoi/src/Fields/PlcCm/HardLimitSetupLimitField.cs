/*
 * Names the forward and reverse limit switch fields for PLC CM hard limit setup.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    public enum HardLimitSetupLimitField
    {
        ForwardLimitSwitch,
        ReverseLimitSwitch
    }
}
