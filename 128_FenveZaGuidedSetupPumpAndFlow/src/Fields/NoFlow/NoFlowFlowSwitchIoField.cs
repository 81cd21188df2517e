/*
 * Names the flow switch input; PipeFillingIoField has an identically named member.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.NoFlow
{
    public enum NoFlowFlowSwitchIoField
    {
        CmdqFlowSwitchInput
    }
}
