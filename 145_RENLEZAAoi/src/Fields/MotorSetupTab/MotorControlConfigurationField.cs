// ReSharper disable once CheckNamespace

namespace RENLEZA.Aoi.Fields.MotorSetupTab
{
    /// <summary>
    /// Names the control mode, open-loop mode and low-frequency boost fields, the same three
    /// members as FrequencySetupViewAdditionalOpenLoopControlField.
    /// </summary>
    public enum MotorControlConfigurationField
    {
        ControlMode,
        OpenLoopControlMode,
        LowFreqVoltageBoost,
    }
}
