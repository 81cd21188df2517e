/*
 * Names the single flow compensation enable field as an enum key.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.FlowCompensation
{
    public enum FlowCompensationEnable
    {
        CmdqFlowCompensationEnable
    }
}
