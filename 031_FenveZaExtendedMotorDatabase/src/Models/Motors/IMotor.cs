using System;
using FenveZa.Common.ComponentModel;
using FenveZa.Common.Parameters;
using FenveZa.Devices;
using FenveZa.ExtendedMotorDatabase.Models.Database;
using FenveZa.ExtendedMotorDatabase.Parameters;
using FenveZa.ExtendedMotorDatabase.Properties;

namespace FenveZa.ExtendedMotorDatabase.Models.Motors
{
    /// <summary>
    /// Interface representing a motor with various properties.
    /// </summary>
    public interface IMotor : IDatabaseEntry
    {
        /// <summary>
        /// Gets a value indicating whether the motor is a permanent magnet motor.
        /// </summary>
        [UserModifiable, ControlsWarning(ConstantList.SchemeNumber.Enum.IPMMotor)]
        new bool IsPermanentMagnet { get; }

        /// <summary>
        /// Gets the voltage of the motor.
        /// </summary>
        [UserModifiable]
        int? Voltage { get; }

        /// <summary>
        /// Gets the nominal current of the motor.
        /// </summary>
        [UserModifiable]
        decimal? CurrentNominal { get; }

        /// <summary>
        /// Gets the number of poles of the motor.
        /// </summary>
        [UserModifiable]
        int? Poles { get; }

        /// <summary>
        /// Gets the number of pole pairs of the motor.
        /// </summary>
        [UserModifiable]
        int? PolePairs { get; }

        /// <summary>
        /// Gets the frame size of the motor.
        /// </summary>
        [UserModifiable]
        int? FrameSize { get; }

        /// <summary>
        /// Gets the speed of the motor.
        /// </summary>
        [UserModifiable]
        decimal? Speed { get; }

        /// <summary>
        /// Gets the power of the motor.
        /// </summary>
        [UserModifiable]
        decimal? Power { get; }

        /// <summary>
        /// Gets the compact model series for the motor
        /// </summary>
        [UserModifiable]
        string Series { get; }

        /// <summary>
        /// Gets the length of the motor
        /// </summary>
        [UserModifiable]
        string Length { get; }

        /// <summary>
        /// Sets the device for the motor and updates related databases.
        /// </summary>
        /// <param name="device">The device to set for the motor.</param>
        void SetDevice(IDevice device);
    }
}
