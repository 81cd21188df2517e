/*
 * Names the flow switch input, which shares its name with NoFlowFlowSwitchIoField's member.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.StartStop
{
    public enum PipeFillingIoField
    {
        CmdqFlowSwitchInput
    }
}
