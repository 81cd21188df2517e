/*
 * Names the flow meter pulse input and analog input settings.
 */
namespace RENLEZA.Aoi.Fields.F600.VolumeAndFlow
{
    public enum FlowMeterInputIoField
    {
        CmdqFlowMeterPulseInput,
        CmdqFlowMeterAnalogInput,
    }
}
