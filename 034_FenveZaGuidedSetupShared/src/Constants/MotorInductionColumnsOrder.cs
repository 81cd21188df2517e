/*
 * Gives the column order for an induction motor table, and each member carries a Description with
 * its header text and unit.
 */
using System.ComponentModel;

// ReSharper disable once SA1649
namespace FenveZa.GuidedSetup.Shared.Constants
{
#pragma warning disable SA1600 // Elements should be documented
    public enum MotorInductionColumnsOrder
    {
        /// <summary>
        /// The explicit values fix each column index, so RatedSpeed at index 2 reads its header as
        /// "Speed (rpm)" from the attribute.
        /// </summary>
        [Description("Model")]
        Model = 0,
        [Description("Poles")]
        NumberOfMotorPoles = 1,
        [Description("Speed (rpm)")]
        RatedSpeed = 2,
        [Description("Current (A)")]
        RatedCurrent = 3,
        [Description("Voltage (V)")]
        RatedVoltage = 4,
        [Description("Power Factor")]
        RatedPowerFactor = 5,
        [Description("Frequency (Hz)")]
        RatedFrequency = 6
    }
#pragma warning restore SA1600 // Elements should be documented
}
