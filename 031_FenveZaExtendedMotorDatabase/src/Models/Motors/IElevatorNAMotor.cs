/*
 * Adds two service brake values to elevator motor data; both may be null.
 */
namespace FenveZa.ExtendedMotorDatabase.Models.Motors
{
    public interface IElevatorNAMotor : IElevatorMotor
    {
        int? ServiceBrakes { get; }

        decimal? ServiceBrakingTorque { get; }
    }
}
