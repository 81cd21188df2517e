/*
 * Names the AMC home switch, positive limit and negative limit state I/O fields for homing setup.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    public enum HomingSetupSensorIoField
    {
        AmcHomeSwitchState,
        AmcPositiveLimitState,
        AmcNegativeLimitState
    }
}
