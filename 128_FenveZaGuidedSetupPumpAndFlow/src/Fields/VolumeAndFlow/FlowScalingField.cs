/*
 * Names the flow scaling field as a single-member key.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.VolumeAndFlow
{
    public enum FlowScalingField
    {
        CmdqFlowScaling
    }
}
