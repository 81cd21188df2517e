/*
 * Flags enum that classifies database entries: each concrete kind owns one bit, so kinds combine
 * with bitwise OR and are tested with masks.
 */
using System;
using System.ComponentModel;

namespace FenveZa.ExtendedMotorDatabase.Enums
{
    /// <summary>
    /// The database entry type
    /// </summary>
    [Flags]
#pragma warning disable SA1602
    public enum DatabaseEntryType
    {
        [Description("None")]
        None = 0,
        /// <summary>
        /// -1 sets every bit of the int, so All &amp; x == x for any value, including bits not
        /// defined here.
        /// </summary>
        [Description("All")]
        All = -1,
        [Description("Asynchronous")]
        AsynchronousMotors = 0b000000001,
        [Description("Permanent Magnet Servo")]
        PMServoMotors = 0b000000010,
        [Description("Permanent Magnet Process")]
        PMProcessMotors = 0b000000100,
        [Description("Elevator")]
        ElevatorMotors = 0b000001000,
        [Description("Elevator NA")]
        ElevatorMotorsNA = 0b000010000,
        [Description("Position Feedback")]
        PositionFeedback = 0b000100000,
        [Description("Temperature Feedback")]
        TempFeedback = 0b001000000,
        [Description("Holding Brake")]
        HoldingBrake = 0b010000000,
        [Description("Hybrid Process")]
        HybridProcessMotors = 0b100000000,
        /// <summary>
        /// Bits 0 to 4 plus bit 8 give 1+2+4+8+16+256 = 287; the feedback and holding brake bits
        /// are left out.
        /// </summary>
        [Description("All Motors")]
        AllMotors = AsynchronousMotors | PMServoMotors | PMProcessMotors | ElevatorMotors | ElevatorMotorsNA | HybridProcessMotors,
        /// <summary>
        /// 32 | 64 = 96.
        /// </summary>
        [Description("All Feedback")]
        AllFeedback = PositionFeedback | TempFeedback,
    }
#pragma warning restore SA1602
}
