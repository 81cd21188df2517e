using System.ComponentModel;
using FenveZa.ExtendedMotorDatabase.Parameters;

namespace FenveZa.ExtendedMotorDatabase.Models.Motors.Custom
{
    /// <summary>
    /// Interface representing a custom permanent magnet servo motor.
    /// </summary>
    public interface IPermanentMagnetServoCustomMotor : ICustomMotor, IPermanentMagnetServoMotor
    {
        /// <summary>
        /// Gets or sets the current stall of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.PermanentMagnetServoMotors.CurrentStall)]
        new decimal? CurrentStall { get; set; }

        /// <summary>
        /// Gets or sets the torque constant of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.PermanentMagnetServoMotors.Kt)]
        new decimal? Kt { get; set; }

        /// <summary>
        /// Gets or sets the voltage constant of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.PermanentMagnetServoMotors.Ke)]
        new decimal? Ke { get; set; }

        /// <summary>
        /// Gets or sets the motor thermal time constant of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.PermanentMagnetServoMotors.MotorThermalTimeConstant1)]
        new decimal? MotorThermalTimeConstant1 { get; set; }

        /// <summary>
        /// Gets or sets the nominal torque of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.PermanentMagnetServoMotors.TorqueNominal)]
        new decimal? TorqueNominal { get; set; }

        /// <summary>
        /// Gets a value indicating whether the motor is a phase-to-phase motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.Motors.PhaseToPhase)]
        new bool IsPhaseToPhase { get; set; }
    }
}
