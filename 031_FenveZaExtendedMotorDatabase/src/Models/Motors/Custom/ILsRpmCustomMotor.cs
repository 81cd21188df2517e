/*
 * Combines the custom motor contract with the LsRpm motor model and adds nullable decimal settings
 * that an implementer can both read and write.
 */
using FenveZa.ExtendedMotorDatabase.Models.Motors;
using FenveZa.Mechanical.Motors.Custom;

namespace FenveZa.ExtendedMotorDatabase.Models.Motors.Custom
{
    public interface ILsRpmCustomMotor : ICustomMotor, ILsRpmMotor
    {
        decimal? StatorInductance { get; set; }

        decimal? PositionFeedbackPhaseAngle { get; set; }

        decimal? NoLoadLq { get; set; }

        /// <summary>
        /// Kt is declared here because ILsRpmMotor carries Ke but no Kt.
        /// </summary>
        decimal? Kt { get; set; }
    }
}
