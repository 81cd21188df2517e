namespace FenveZa.ExtendedMotorDatabase.Models.Motors
{
    /// <summary>
    /// Interface representing a motor whose electrical values may be given phase to phase.
    /// </summary>
    public interface IPhasedMotor
    {
        /// <summary>
        /// Gets a value indicating whether the motor is a phase-to-phase motor.
        /// </summary>
        bool IsPhaseToPhase { get; }
    }
}
