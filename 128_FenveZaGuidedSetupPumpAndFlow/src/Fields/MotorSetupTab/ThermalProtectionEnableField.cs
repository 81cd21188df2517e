/*
 * Names the motor temperature enable field for the motor setup tab.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.MotorSetupTab
{
    public enum ThermalProtectionEnableField
    {
        CmdqMotorTempEnable
    }
}
