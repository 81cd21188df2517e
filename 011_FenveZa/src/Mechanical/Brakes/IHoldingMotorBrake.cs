using System;

namespace FenveZa.Mechanical.Brakes
{
	/// <summary>
	/// Holding brake fitted to a motor. Instances can be ordered against one another through
	/// IComparable.
	/// </summary>
	public interface IHoldingMotorBrake : IMotorBrake, IComparable<IHoldingMotorBrake>
	{
		/// <summary>
		/// Specifies whether the holding brake is voltage or time controlled
		/// </summary>
		string BrakeType { get; }

		/// <summary>
		/// Motor brake enable
		/// </summary>
		string Enable { get; }

		/// <summary>
		/// Time to apply motor brake release when the brake loses power
		/// </summary>
		decimal BrakeDelay { get; }

		/// <summary>
		/// Time to apply the speed error control loop after motor brake is released
		/// </summary>
		decimal PostBrakeReleaseDelay { get; }

		/// <summary>
		/// Time to apply motor brake
		/// </summary>
		decimal BrakeApplyDelay { get; }
	}
}
