/*
 * Names the flow meter pulse input and analog input fields, values 0 and 1.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.VolumeAndFlow
{
    public enum FlowMeterInputIoField
    {
        CmdqFlowMeterPulseInput,
        CmdqFlowMeterAnalogInput
    }
}
