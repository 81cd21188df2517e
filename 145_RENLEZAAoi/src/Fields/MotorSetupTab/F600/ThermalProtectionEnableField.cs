/*
 * Holds the single F600 motor-temperature enable field, CmdqMotorTempEnable.
 */
namespace RENLEZA.Aoi.Fields.MotorSetupTab.F600
{
    public enum ThermalProtectionEnableField
    {
        CmdqMotorTempEnable
    }
}
