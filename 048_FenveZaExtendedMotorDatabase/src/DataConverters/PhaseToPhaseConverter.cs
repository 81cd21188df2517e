/*
 * Halves a motor value when the motor is marked phase-to-phase, and doubles it to undo that. Other
 * motors and null values pass through unchanged.
 */
using FenveZa.ExtendedMotorDatabase.Models.Motors;
using FenveZa.Mechanical.Motors;

namespace FenveZa.ExtendedMotorDatabase.DataConverters
{
    internal class PhaseToPhaseConverter
    {
        private const int Phases = 2;

        internal static decimal? ConvertToPerPhase(IPhasedMotor motor, decimal? value)
        {
            if (value == null || motor.IsPhaseToPhase == false)
            {
                return value;
            }

            // Decimal division keeps fractions, so 3 becomes 1.5.
            return value / Phases;
        }

        internal static decimal? RevertToPerPhase(IPhasedMotor motor, decimal? value)
        {
            if (value == null || motor.IsPhaseToPhase == false)
            {
                return value;
            }

            return value * Phases;
        }
    }
}
