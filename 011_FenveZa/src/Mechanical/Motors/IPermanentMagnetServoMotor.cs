using System;
using System.Collections.Generic;

namespace FenveZa.Mechanical.Motors
{
	/// <summary>
	/// Permanent magnet servo motor. The compatible type lists name the temperature feedback
	/// devices and holding brakes this motor accepts.
	/// </summary>
	public interface IPermanentMagnetServoMotor : IMotor, IComparable<IMotor>, ICurrentGainsMotor, IPhasedMotor
	{
		/// <summary>
		/// Motor Stall Current — Stall current
		/// </summary>
		decimal? CurrentStall { get; }

		/// <summary>
		/// Torque constant — RMS Nm / RMS A
		/// </summary>
		decimal? Kt { get; }

		/// <summary>
		/// Back-EMF constant — RMS induced V / m/s
		/// </summary>
		decimal? Ke { get; }

		/// <summary>
		/// Motor thermal time constant 1 — Thermal Time Constant 1
		/// </summary>
		decimal? MotorThermalTimeConstant1 { get; }

		/// <summary>
		/// Nominal torque — Rated Torque
		/// </summary>
		decimal? TorqueNominal { get; }

		/// <summary>
		/// Returns the temperature feedback types permisible with this motor
		/// </summary>
		/// <example>
		/// Motor connect {42}
		/// </example>
		IEnumerable<string> CompatibleTemperatureFeedbackTypes { get; }

		/// <summary>
		/// Enables recognition of compatible encoders to support ranking
		/// </summary>
		/// <example>
		/// Motor connect {65}
		/// </example>
		IEnumerable<string> CompatibleHoldingBrakeTypes { get; }
	}
}
