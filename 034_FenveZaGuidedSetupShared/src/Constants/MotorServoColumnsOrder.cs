/*
 * Gives the column order and Description headers for a servo motor table. It matches the induction
 * order up to index 4, then index 5 is Power in kW.
 */
using System.ComponentModel;

// ReSharper disable once SA1649
namespace FenveZa.GuidedSetup.Shared.Constants
{
#pragma warning disable SA1600 // Elements should be documented
    public enum MotorServoColumnsOrder
    {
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
        [Description("Power (kW)")]
        Power = 5
    }
#pragma warning restore SA1600 // Elements should be documented
}
