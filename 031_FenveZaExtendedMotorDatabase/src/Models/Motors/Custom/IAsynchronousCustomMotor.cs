using FenveZa.ExtendedMotorDatabase.Parameters;
using System.ComponentModel;

namespace FenveZa.ExtendedMotorDatabase.Models.Motors.Custom
{
    /// <summary>
    /// Interface representing a custom asynchronous motor.
    /// </summary>
    public interface IAsynchronousCustomMotor : ICustomMotor, IAsynchronousMotor
    {
        /// <summary>
        /// Gets or sets the frequency of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.AsynchronousMotor.Frequency)]
        new decimal? Frequency { get; set; }

        /// <summary>
        /// Gets or sets the nominal torque of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.AsynchronousMotor.TorqueNominal)]
        new decimal? TorqueNominal { get; set; }

        /// <summary>
        /// Gets or sets the power factor of the motor.
        /// </summary>
        [UserModifiable, DisplayName(DataParameters.AsynchronousMotor.PowerFactor)]
        new decimal? PowerFactor { get; set; }
    }
}
