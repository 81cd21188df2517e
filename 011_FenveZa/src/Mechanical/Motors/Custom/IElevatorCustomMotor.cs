/*
 * Gives a settable form of each of the fifteen elevator motor values, hiding IElevatorMotor's
 * read-only members.
 */
namespace FenveZa.Mechanical.Motors.Custom
{
	public interface IElevatorCustomMotor : ICustomMotor, IElevatorMotor
	{
		new decimal? CarSpeed { get; set; }
		new decimal? TorqueNominal { get; set; }
		new decimal? TorqueMaximum { get; set; }
		new decimal? CurrentAcceleration { get; set; }
		new decimal? CurrentLimit { get; set; }
		/// <summary>
		/// Roping stays a string, holding ratios such as 2:1 rather than one number.
		/// </summary>
		new string Roping { get; set; }
		new int? CabinLoad { get; set; }
		new int? MaxCabinWeight { get; set; }
		new int? SheaveDiameter { get; set; }
		new int? UsableWidth { get; set; }
		new int? ShaftLoad { get; set; }
		new int? Brakes { get; set; }
		new decimal? BrakingTorque { get; set; }
		new decimal? Weight { get; set; }
		new decimal? Inertia { get; set; }
	}
}
