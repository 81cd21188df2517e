using System;
using System.ComponentModel;

namespace FenveZa.ExtendedMotorDatabase.Models.Motors
{
    /// <summary>
    /// Interface representing a hybrid process motor with various properties.
    /// </summary>
    public interface IHybridProcessMotor : IMotor, IComparable<IMotor>, ICurrentGainsMotor, IPhasedMotor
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
    }
}
