/*
 * Names the wake detect, sleep detect and pre-sleep boost fields. Only the wake threshold is
 * marked for two decimal places.
 */
using FenveZa.GuidedSetup.Shared.Attributes;

namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.StartStop
{
    public enum WakeAndSleepField
    {
        [DecimalPlaces(2)]
        CmdqWakeDetectFeedbackThresholdUu,
        CmdqWakeDetectDelay,
        CmdqSleepDetectSpeedThreshold,
        CmdqSleepDetectDelay,
        Pid1PreSleepBoostLevel,
        Pid1MaximumBoostTime
    }
}
