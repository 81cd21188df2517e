/*
 * Names the flow switch delay field for no-flow detection.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.NoFlow
{
    public enum NoFlowFlowSwitchField
    {
        CmdqNoFlowSwitchDelay
    }
}
