using System;

namespace FenveZa.Mechanical.Motors
{
	/// <summary>
	/// Induction motor. Its Speed is a mechanical speed, and it is compared against any IMotor
	/// rather than only other asynchronous motors.
	/// </summary>
	public interface IAsynchronousMotor : IMotor, IComparable<IMotor>
	{
		/// <summary>
		/// Nominal mechanical frequency — Rated speed (1000rpm @ 25 Hz)
		/// </summary>
		decimal? Frequency { get; }

		/// <summary>
		/// Nominal torque — Rated Torque
		/// </summary>
		decimal? TorqueNominal { get; }

		/// <summary>
		/// Induction motor power factor at nominal current — Power factor
		/// </summary>
		decimal? PowerFactor { get; }
	}
}
