/*
 * Names the flow meter analog minimum and maximum scaling fields.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.VolumeAndFlow
{
    public enum VolumeScalingAnalogMinMaxField
    {
        CmdqFlowMeterAnalogMinScaling,
        CmdqFlowMeterAnalogMaxScaling
    }
}
