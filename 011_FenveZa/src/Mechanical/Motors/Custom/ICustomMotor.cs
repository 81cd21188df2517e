namespace FenveZa.Mechanical.Motors.Custom
{
	/// <summary>
	/// User-defined motor. Each new member hides its IMotor counterpart with a settable version, so
	/// callers holding an IMotor still see read-only values.
	/// </summary>
	public interface ICustomMotor : IMotor
	{
		/// <summary>
		/// Motor rated voltage, line-line RMS.
		/// </summary>
		new int? Voltage { get; set; }

		/// <summary>
		/// Rated motor current — Rated Current
		/// </summary>
		new decimal? CurrentNominal { get; set; }

		/// <summary>
		/// No.of motor poles — Number of poles
		/// </summary>
		new int? Poles { get; set; }

		/// <summary>
		/// Can be set independently of Poles.
		/// </summary>
		new int? PolePairs { get; set; }

		/// <summary>
		/// Frame code of the motor — Motor Frame Number
		/// </summary>
		new int? FrameSize { get; set; }

		/// <summary>
		/// Nominal speed — Rated speed
		/// </summary>
		new decimal? Speed { get; set; }

		/// <summary>
		/// Rated motor power.
		/// </summary>
		new decimal? Power { get; set; }

		/// <summary>
		/// Series name and Length are free text for a user-defined motor.
		/// </summary>
		new string Series { get; set; }

		/// <summary>
		/// Length of the motor.
		/// </summary>
		new string Length { get; set; }
	}
}
