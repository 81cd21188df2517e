using System;
using System.ComponentModel;

namespace FenveZa.ExtendedMotorDatabase.Models.Motors
{
    /// <summary>
    /// Interface representing a permanent magnet process motor with various properties.
    /// </summary>
    public interface IPermanentMagnetProcessMotor : IMotor, IComparable<IMotor>
    {
        /// <summary>
        /// Gets the nominal current of the motor in sensorless mode.
        /// </summary>
        [ReadOnly(true)]
        decimal? CurrentNominalSensorless { get; }

        /// <summary>
        /// Gets the over-current percentage of the motor.
        /// </summary>
        [ReadOnly(true)]
        decimal? OverCurrentPercentage { get; }

        /// <summary>
        /// Gets the back EMF of the motor.
        /// </summary>
        [ReadOnly(true)]
        decimal? Ke { get; }

        /// <summary>
        /// Gets the switching frequency of the motor.
        /// </summary>
        [ReadOnly(true)]
        decimal? SwitchingFrequency { get; }

        /// <summary>
        /// Gets the voltage headroom of the motor.
        /// </summary>
        [ReadOnly(true)]
        decimal? VoltageHeadroom { get; }

        /// <summary>
        /// Gets the motor thermal time constant of the motor.
        /// </summary>
        [ReadOnly(true)]
        decimal? MotorThermalTimeConstant1 { get; }
    }
}
