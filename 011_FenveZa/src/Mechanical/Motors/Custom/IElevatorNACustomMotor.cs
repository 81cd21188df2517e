/*
 * Only the two service-brake values get setters; other elevator values stay read-only.
 */
namespace FenveZa.Mechanical.Motors.Custom
{
	public interface IElevatorNACustomMotor : ICustomMotor, IElevatorNAMotor, IElevatorMotor
	{
		new int? ServiceBrakes { get; set; }
		new decimal? ServiceBrakingTorque { get; set; }
	}
}
