using System;

namespace FenveZa.Mechanical.Motors
{
	/// <summary>
	/// Hybrid process motor. It carries current-loop gains and a phase-to-phase flag through
	/// ICurrentGainsMotor and IPhasedMotor.
	/// </summary>
	public interface IHybridProcessMotor : IMotor, IComparable<IMotor>, ICurrentGainsMotor, IPhasedMotor
	{
		/// <summary>
		/// Maximum current for the sensorless flux limit  — AC Rotary
		/// </summary>
		decimal? CurrentNominalSensorless { get; }

		/// <summary>
		/// Percentage increase of current controller over current overload threshold
		/// </summary>
		decimal? OverCurrentPercentage { get; }

		/// <summary>
		/// Back-EMF constant — RMS induced/m/s
		/// </summary>
		decimal? Ke { get; }
	}
}
