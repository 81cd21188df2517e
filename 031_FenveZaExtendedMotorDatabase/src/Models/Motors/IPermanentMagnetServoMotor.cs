using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace FenveZa.ExtendedMotorDatabase.Models.Motors
{
    /// <summary>
    /// Interface representing a permanent magnet servo motor with various properties.
    /// </summary>
    public interface IPermanentMagnetServoMotor : IMotor, IComparable<IMotor>, ICurrentGainsMotor, IPhasedMotor
    {
        /// <summary>
        /// Gets the stall current of the motor.
        /// </summary>
        [ReadOnly(true)]
        decimal? CurrentStall { get; }

        /// <summary>
        /// Gets the torque constant of the motor.
        /// </summary>
        [ReadOnly(true)]
        decimal? Kt { get; }

        /// <summary>
        /// Gets the voltage constant of the motor.
        /// </summary>
        [ReadOnly(true)]
        decimal? Ke { get; }

        /// <summary>
        /// Gets the motor thermal time constant of the motor.
        /// </summary>
        [ReadOnly(true)]
        decimal? MotorThermalTimeConstant1 { get; }

        /// <summary>
        /// Gets the nominal torque of the motor.
        /// </summary>
        [ReadOnly(true)]
        decimal? TorqueNominal { get; }

        /// <summary>
        /// Gets the compatible temperature feedback types for the motor.
        /// </summary>
        [ReadOnly(true)]
        IEnumerable<string> CompatibleTemperatureFeedbackTypes { get; }

        /// <summary>
        /// Gets the compatible holding brake types for the motor.
        /// </summary>
        [ReadOnly(true)]
        IEnumerable<string> CompatibleHoldingBrakeTypes { get; }
    }
}
