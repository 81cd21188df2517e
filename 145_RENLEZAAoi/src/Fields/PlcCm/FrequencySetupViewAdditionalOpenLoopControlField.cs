/*
 * Lists the control mode, open-loop mode and low-frequency boost fields for the PLC CM frequency
 * setup view.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    internal enum FrequencySetupViewAdditionalOpenLoopControlField
    {
        ControlMode,
        OpenLoopControlMode,
        LowFreqVoltageBoost,
    }
}
