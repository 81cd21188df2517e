/*
 * Names the flow meter analog time base field as an enum key.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.VolumeAndFlow
{
    public enum VolumeScalingAnalogTimeBaseField
    {
        CmdqFlowMeterAnalogTimeBase
    }
}
