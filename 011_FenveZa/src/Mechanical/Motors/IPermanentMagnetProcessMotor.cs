using System;

namespace FenveZa.Mechanical.Motors
{
	/// <summary>
	/// Permanent magnet process motor. Its Speed is electrical, per IMotor.Speed.
	/// </summary>
	public interface IPermanentMagnetProcessMotor : IMotor, IComparable<IMotor>
	{
		/// <summary>
		/// Maximum current for the sensorless flux and torque  — AC Rotary
		/// </summary>
		decimal? CurrentNominalSensorless { get; }

		/// <summary>
		/// Percentage increase of current controller over current overload threshold — AC Rotary
		/// </summary>
		decimal? OverCurrentPercentage { get; }

		/// <summary>
		/// Back-EMF constant — RMS induced/m/s
		/// </summary>
		decimal? Ke { get; }

		/// <summary>
		/// Switching frequency — AC Rotary
		/// </summary>
		decimal? SwitchingFrequency { get; }

		/// <summary>
		/// Percent headroom needed on voltage utilization
		/// </summary>
		decimal? VoltageHeadroom { get; }

		/// <summary>
		/// Motor thermal time constant 1 — Thermal Time Constant 2
		/// </summary>
		decimal? MotorThermalTimeConstant1 { get; }
	}
}
