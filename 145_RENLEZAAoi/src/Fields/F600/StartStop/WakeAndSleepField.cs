/*
 * Names the wake detect threshold and delay, the sleep detect threshold and delay, and the PID 1
 * pre-sleep boost level and maximum boost time.
 */
namespace RENLEZA.Aoi.Fields.F600.StartStop
{
    public enum WakeAndSleepField
    {
        CmdqWakeDetectFeedbackThresholdUu,
        CmdqWakeDetectDelay,
        CmdqSleepDetectSpeedThreshold,
        CmdqSleepDetectDelay,
        Pid1PreSleepBoostLevel,
        Pid1MaximumBoostTime,
    }
}
