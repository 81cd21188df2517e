using System.ComponentModel;
using FenveZa.ExtendedMotorDatabase.Parameters;

namespace FenveZa.ExtendedMotorDatabase.Models.Motors.Custom
{
    /// <summary>
    /// Interface representing a custom elevator motor.
    /// </summary>
    public interface IElevatorNACustomMotor : ICustomMotor, IElevatorNAMotor
    {
        /// <summary>
        /// Gets or sets the number of service brakes installed on the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.ElevatorMotorNA.ServiceBrakes)]
        new int? ServiceBrakes { get; set; }

        /// <summary>
        /// Gets or sets the braking torque of each service brake installed on the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.ElevatorMotorNA.ServiceBrakingTorque)]
        new decimal? ServiceBrakingTorque { get; set; }
    }
}
