/*
 * Names the motor feedback field, tagged with PermanentMagnetWithFeedback as its only
 * MotorControlType.
 */
using FenveZa.GuidedSetup.Shared.Attributes;
using FenveZa.GuidedSetup.PumpAndFlow.Enums;

namespace FenveZa.GuidedSetup.PumpAndFlow.Fields
{
    public enum MotorControlFeedbackField
    {
        [MotorControlFeedback(MotorControlType.PermanentMagnetWithFeedback)]
        MotorControlFbck
    }
}
