/*
 * Names the feedback mode field, tagged with all three induction motor control types and none of
 * the permanent magnet ones.
 */
using FenveZa.GuidedSetup.Shared.Attributes;
using FenveZa.GuidedSetup.PumpAndFlow.Enums;

namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.PumpingMode
{
    public enum RfcFeedbackModeField
    {
        [MotorControlFeedback(MotorControlType.InductionWithFeedback,
            MotorControlType.InductionSensorless, MotorControlType.InductionOpenLoop)]
        RfcFbckMode
    }
}
