/*
 * Holds the single F600 motor-temperature input field, CmdqMotorTempInput.
 */
namespace RENLEZA.Aoi.Fields.MotorSetupTab.F600
{
    public enum ThermalProtectionInputField
    {
        CmdqMotorTempInput
    }
}
