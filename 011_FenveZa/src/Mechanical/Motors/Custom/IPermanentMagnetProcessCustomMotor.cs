namespace FenveZa.Mechanical.Motors.Custom
{
	/// <summary>
	/// User-defined permanent magnet process motor with settable ratings.
	/// </summary>
	public interface IPermanentMagnetProcessCustomMotor : ICustomMotor, IPermanentMagnetProcessMotor
	{
		/// <summary>
		/// Sensorless current and overcurrent percentage.
		/// </summary>
		new decimal? CurrentNominalSensorless { get; set; }
		new decimal? OverCurrentPercentage { get; set; }

		/// <summary>
		/// Back-EMF constant — RMS induced/m/s
		/// </summary>
		new decimal? Ke { get; set; }

		/// <summary>
		/// Switching frequency and percent voltage headroom.
		/// </summary>
		new decimal? SwitchingFrequency { get; set; }
		new decimal? VoltageHeadroom { get; set; }

		/// <summary>
		/// Motor thermal time constant 1 — Thermal Time Constant 2
		/// </summary>
		new decimal? MotorThermalTimeConstant1 { get; set; }
	}
}
