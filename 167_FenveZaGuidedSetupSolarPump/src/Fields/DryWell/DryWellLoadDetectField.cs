/*
 * Load detect keys for the no-flow and max-flow thresholds, the sleep speed threshold and the max
 * reference clamp.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.DryWell
{
    public enum DryWellLoadDetectField
    {
        DryWellThresholdNoFlow,
        DryWellThresholdMaxFlow,
        SleepDetectSpeedThreshold,
        MaxReferenceClamp
    }
}
