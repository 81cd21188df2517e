/*
 * Names the pipe fill mode field as a single-member key.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.StartStop
{
    public enum PipeFillingModeField
    {
        CmdqPipeFillMode
    }
}
