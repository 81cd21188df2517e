/*
 * Holds the single flow compensation enable setting name.
 */
namespace RENLEZA.Aoi.Fields.F600.FlowCompensation
{
    public enum FlowCompensationEnable
    {
        CmdqFlowCompensationEnable,
    }
}
