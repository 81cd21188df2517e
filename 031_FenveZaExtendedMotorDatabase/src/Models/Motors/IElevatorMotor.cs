/*
 * Read-only elevator motor values that extend IMotor and are comparable to any IMotor; each value
 * is nullable, and IElevatorCustomMotor redeclares each one with a setter.
 */
using System;

namespace FenveZa.ExtendedMotorDatabase.Models.Motors
{
    public interface IElevatorMotor : IMotor, IComparable<IMotor>
    {
        decimal? CarSpeed { get; }

        decimal? TorqueNominal { get; }

        decimal? TorqueMaximum { get; }

        decimal? CurrentAcceleration { get; }

        decimal? CurrentLimit { get; }

        string Roping { get; }

        int? CabinLoad { get; }

        int? MaxCabinWeight { get; }

        int? SheaveDiameter { get; }

        int? UsableWidth { get; }

        int? ShaftLoad { get; }

        /// <summary>
        /// IElevatorCustomMotor hides this value and BrakingTorque from display with
        /// Browsable(false).
        /// </summary>
        int? Brakes { get; }

        decimal? BrakingTorque { get; }

        decimal? Weight { get; }

        decimal? Inertia { get; }
    }
}
