/*
 * Wake threshold and delay (0 and 1), then sleep speed threshold and delay (2 and 3).
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.StartAndStop
{
    public enum WakeAndSleepSetupField
    {
        WakeDetectFeedbackThreshold,
        WakeDetectDelay,
        SleepDetectSpeedThreshold,
        SleepDetectDelay
    }
}
