/*
 * Names the pipe fill threshold field as a single-member key.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.StartStop
{
    public enum PipeFillingFillThresholdUuField
    {
        CmdqPipeFillThresholdUu
    }
}
