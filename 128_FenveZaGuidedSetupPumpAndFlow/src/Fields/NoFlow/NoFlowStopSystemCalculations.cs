/*
 * Names the reference offset and sleep speed threshold fields used for no-flow calculations.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.NoFlow
{
    public enum NoFlowStopSystemCalculations
    {
        ReferenceOffset,
        CmdqSleepDetectSpeedThreshold
    }
}
