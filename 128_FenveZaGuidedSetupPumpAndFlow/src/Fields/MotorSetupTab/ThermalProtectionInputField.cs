/*
 * Names the motor temperature input field for the motor setup tab.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.MotorSetupTab
{
    public enum ThermalProtectionInputField
    {
        CmdqMotorTempInput
    }

}
