/*
 * Names the reference offset and sleep detect speed threshold used for no-flow calculations.
 */
namespace RENLEZA.Aoi.Fields.F600.NoFlow
{
    public enum NoFlowStopSystemCalculations
    {
        ReferenceOffset,
        CmdqSleepDetectSpeedThreshold,
    }
}
