/*
 * Assist wake and sleep thresholds, each followed by its detect delay, numbered 0 to 3.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.Cascade
{
    public enum CascadeAssistWakeAndSleepField
    {
        PumpAssistWakeThreshold,
        WakeDetectDelay,
        PumpAssistSleepThreshold,
        SleepDetectDelay
    }
}
