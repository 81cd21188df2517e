/*
 * Halves a motor value to reach per-phase form and doubles it back, but only for motors marked
 * IsPhaseToPhase; for example, 10 becomes 5. A null value returns before the motor is read.
 */
using FenveZa.Mechanical.Motors;

namespace FenveZa.DeviceSupport.Mechanical.DataConverters
{
    internal class PhaseToPhaseConverter
    {
        internal static decimal? ConvertToPerPhase(IPhasedMotor motor, decimal? value)
        {
            int twoPhases = 2;
            if (value == null || !motor.IsPhaseToPhase)
            {
                return value;
            }

            return value/twoPhases;
        }

        internal static decimal? RevertToPerPhase(IPhasedMotor motor, decimal? value)
        {
            int twoPhases = 2;
            if (value == null || !motor.IsPhaseToPhase)
            {
                return value;
            }

            return value*twoPhases;
        }
    }
}
