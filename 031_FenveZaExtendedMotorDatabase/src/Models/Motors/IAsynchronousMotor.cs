using FenveZa.ExtendedMotorDatabase.Models.Associations;
using FenveZa.ExtendedMotorDatabase.Models.Database;

namespace FenveZa.ExtendedMotorDatabase.Models.Motors
{
    /// <summary>
    /// Interface for an asynchronous motor
    /// </summary>
    public interface IAsynchronousMotor : IMotor, IDatabaseEntry, IAssociatedEntities
    {
        /// <summary>
        /// Gets the frequency.
        /// </summary>
        /// <value>The frequency.</value>
        decimal? Frequency { get; }

        /// <summary>
        /// Gets the nominal torque of the motor.
        /// </summary>
        /// <value>The nominal torque.</value>
        decimal? TorqueNominal { get; }

        /// <summary>
        /// Gets the power factor.
        /// </summary>
        /// <value>The power factor.</value>
        decimal? PowerFactor { get; }
    }
}
