/*
 * Names the flow meter analog minimum and maximum scaling settings.
 */
namespace RENLEZA.Aoi.Fields.F600.VolumeAndFlow
{
    public enum VolumeScalingAnalogMinMaxField
    {
        CmdqFlowMeterAnalogMinScaling,
        CmdqFlowMeterAnalogMaxScaling,
    }
}
