/*
 * Motor setup tab field keys for control mode, open-loop control mode and low frequency voltage
 * boost.
 */
namespace FenveZa.GuidedSetup.Shared.Fields.MotorSetupTab
{
    public enum MotorControlConfigurationField
    {
        ControlMode,
        OpenLoopControlMode,
        LowFreqVoltageBoost,
    }
}
