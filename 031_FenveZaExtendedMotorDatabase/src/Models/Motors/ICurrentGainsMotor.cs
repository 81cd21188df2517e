namespace FenveZa.ExtendedMotorDatabase.Models.Motors
{
    /// <summary>
    /// Holds the current loop gains and the motor values that
    /// IMotorDatabaseFunctions.CalculateCurrentGains takes as input; each value can be null when it
    /// is not known.
    /// </summary>
    public interface ICurrentGainsMotor
    {
        /// <summary>
        /// Gets the current loop KP gain.
        /// </summary>
        /// <value>The current loop KP gain.</value>
        decimal? CurrentLoopKpGain { get; }

        /// <summary>
        /// Gets the current loop KI gain.
        /// </summary>
        /// <value>The current loop KI gain.</value>
        decimal? CurrentLoopKiGain { get; }

        /// <summary>
        /// Gets the Resistance.
        /// </summary>
        /// <value>The stator resistance.</value>
        decimal? StatorResistance { get; }

        /// <summary>
        /// Gets the Inductance.
        /// </summary>
        /// <value>The Ld.</value>
        decimal? Ld { get; }
    }
}
