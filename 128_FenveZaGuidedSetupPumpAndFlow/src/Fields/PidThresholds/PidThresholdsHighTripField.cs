/*
 * Names the PID feedback high trip threshold, marked for two decimal places like the alarm
 * threshold.
 */
using FenveZa.GuidedSetup.Shared.Attributes;
using FenveZa.GuidedSetup.Shared.Enums;

namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.PidThresholds
{
    public enum PidThresholdsHighTripField
    {
        [DecimalPlaces(2)]
        CmdqPidFeedbackHighTripThresholdUu
    }
}
