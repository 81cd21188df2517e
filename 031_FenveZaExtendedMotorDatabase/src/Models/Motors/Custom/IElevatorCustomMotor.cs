using System.ComponentModel;
using FenveZa.ExtendedMotorDatabase.Parameters;

namespace FenveZa.ExtendedMotorDatabase.Models.Motors.Custom
{
    /// <summary>
    /// Interface representing a custom elevator motor.
    /// </summary>
    public interface IElevatorCustomMotor : ICustomMotor, IElevatorMotor
    {
        /// <summary>
        /// Gets or sets the car speed of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.ElevatorMotor.CarSpeed)]
        new decimal? CarSpeed { get; set; }

        /// <summary>
        /// Gets or sets the nominal torque of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.ElevatorMotor.TorqueNominal)]
        new decimal? TorqueNominal { get; set; }

        /// <summary>
        /// Gets or sets the maximum torque of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.ElevatorMotor.TorqueMaximum)]
        new decimal? TorqueMaximum { get; set; }

        /// <summary>
        /// Gets or sets the current acceleration of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.ElevatorMotor.CurrentAcceleration)]
        new decimal? CurrentAcceleration { get; set; }

        /// <summary>
        /// Gets or sets the current limit of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.ElevatorMotor.CurrentLimit)]
        new decimal? CurrentLimit { get; set; }

        /// <summary>
        /// Gets or sets the roping of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.ElevatorMotor.Roping)]
        new string Roping { get; set; }

        /// <summary>
        /// Gets or sets the cabin load of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.ElevatorMotor.CabinLoad)]
        new int? CabinLoad { get; set; }

        /// <summary>
        /// Gets or sets the maximum cabin weight of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.ElevatorMotor.MaxCabinWeight)]
        new int? MaxCabinWeight { get; set; }

        /// <summary>
        /// Gets or sets the sheave diameter of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.ElevatorMotor.SheaveDiameter)]
        new int? SheaveDiameter { get; set; }

        /// <summary>
        /// Gets or sets the usable width of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.ElevatorMotor.UsableWidth)]
        new int? UsableWidth { get; set; }

        /// <summary>
        /// Gets or sets the shaft load of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.ElevatorMotor.ShaftLoad)]
        new int? ShaftLoad { get; set; }

        /// <summary>
        /// Gets or sets the brakes of the motor.
        /// </summary>
        [UserModifiable, Browsable(false)]
        new int? Brakes { get; set; }

        /// <summary>
        /// Gets or sets the braking torque of the motor.
        /// </summary>
        [UserModifiable, Browsable(false)]
        new decimal? BrakingTorque { get; set; }

        /// <summary>
        /// Gets or sets the weight of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.ElevatorMotor.Weight)]
        new decimal? Weight { get; set; }

        /// <summary>
        /// Gets or sets the inertia of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.ElevatorMotor.Inertia)]
        new decimal? Inertia { get; set; }
    }
}
