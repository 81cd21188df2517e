/*
 * Holds the single flow scaling setting name.
 */
namespace RENLEZA.Aoi.Fields.F600.VolumeAndFlow
{
    public enum FlowScalingField
    {
        CmdqFlowScaling,
    }
}
