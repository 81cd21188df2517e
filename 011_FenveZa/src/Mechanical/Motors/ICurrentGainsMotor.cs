namespace FenveZa.Mechanical.Motors
{
	/// <summary>
	/// Implemented by motors that have current controller gains
	/// </summary>
	public interface ICurrentGainsMotor
	{
		/// <summary>
		/// Current loop Kp gain — Current loop <c>Kp</c> gain
		/// </summary>
		decimal? CurrentLoopKpGain { get; }

		/// <summary>
		/// Current loop Ki gain — Current loop <c>Ki</c> gain
		/// </summary>
		decimal? CurrentLoopKiGain { get; }

		/// <summary>
		/// Motor winding resistance for autotune — Stator resistance (line-neutral)
		/// </summary>
		decimal? StatorResistance { get; }

		/// <summary>
		/// Stator inductance — <c>Lqs</c> Line-neutral Quadrature Stator
		/// Inductance
		/// </summary>
		decimal? Ld { get; }
	}
}
