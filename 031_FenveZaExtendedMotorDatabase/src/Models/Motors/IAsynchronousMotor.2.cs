using System.ComponentModel;

namespace FenveZa.ExtendedMotorDatabase.Models.Motors
{
    /// <summary>
    /// Interface representing an asynchronous motor with various properties.
    /// </summary>
    public interface IAsynchronousMotor : IMotor
    {
        /// <summary>
        /// Gets the frequency of the motor.
        /// </summary>
        [ReadOnly(true)]
        decimal? Frequency { get; }

        /// <summary>
        /// Gets the nominal torque of the motor.
        /// </summary>
        [ReadOnly(true)]
        decimal? TorqueNominal { get; }

        /// <summary>
        /// Gets the power factor of the motor.
        /// </summary>
        [ReadOnly(true)]
        decimal? PowerFactor { get; }

        /// <summary>
        /// Gets the first saturation breakpoint of the motor.
        /// </summary>
        [ReadOnly(true)]
        decimal? SaturationBreakPoint1 { get; }

        /// <summary>
        /// Gets the second saturation breakpoint of the motor.
        /// </summary>
        [ReadOnly(true)]
        decimal? SaturationBreakPoint2 { get; }

        /// <summary>
        /// Gets the third saturation breakpoint of the motor.
        /// </summary>
        [ReadOnly(true)]
        decimal? SaturationBreakPoint3 { get; }

        /// <summary>
        /// Gets the fourth saturation breakpoint of the motor.
        /// </summary>
        [ReadOnly(true)]
        decimal? SaturationBreakPoint4 { get; }
    }
}
