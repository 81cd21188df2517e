/*
 * Names the PID feedback high alarm threshold, marked for two decimal places.
 */
using FenveZa.GuidedSetup.Shared.Attributes;

namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.PidThresholds
{
    public enum PidThresholdsHighAlarmField
    {
        [DecimalPlaces(2)]
        CmdqPidFeedbackHighAlarmThresholdUu
    }
}
