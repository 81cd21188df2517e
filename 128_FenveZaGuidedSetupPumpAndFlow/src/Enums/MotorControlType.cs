/*
 * Lists the motor control choices with their display text. NoSelection is set to -1, so
 * InductionOpenLoop gets 0 and InductionWithFeedback gets 4.
 */
using FenveZa.GuidedSetup.Shared.Enums;

namespace FenveZa.GuidedSetup.PumpAndFlow.Enums
{
    public enum MotorControlType
    {
        /// <summary>
        /// Because NoSelection is -1, default(MotorControlType) is InductionOpenLoop, not
        /// NoSelection.
        /// </summary>
        [HumanReadable("No Selection")]
        NoSelection = -1,
        
        [HumanReadable("Induction - Open Loop (no encoder fitted)")]
        InductionOpenLoop,

        [HumanReadable("Permanent Magnet - Sensorless (no encoder fitted)")]
        PermanentMagnetSensorless,

        [HumanReadable("Permanent Magnet - With encoder feedback")]
        PermanentMagnetWithFeedback,

        [HumanReadable("Induction - RFC Sensorless (no encoder fitted)")]
        InductionSensorless,

        [HumanReadable("Induction - With encoder feedback")]
        InductionWithFeedback
    }
}
