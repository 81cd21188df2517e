/*
 * PID pre-sleep boost is 0 and its boost time is 1.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.StartAndStop
{
    public enum PreSleepBoostSetupField
    {
        PID_PreSleepBoost,
        PID_PreSleepBoostTime
    }
}
