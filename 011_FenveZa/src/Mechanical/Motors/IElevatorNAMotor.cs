namespace FenveZa.Mechanical.Motors
{
	/// <summary>
	/// Represents an elevator motor, the Custom Menu 10 motor variant.
	/// </summary>
	public interface IElevatorNAMotor : IElevatorMotor
	{
		/// <summary>
		/// Switch code from the drop-down list - AC Rotary
		/// </summary>
		int? ServiceBrakes { get; }

		/// <summary>
		/// AC Rotary
		/// </summary>
		decimal? ServiceBrakingTorque { get; }
	}
}
