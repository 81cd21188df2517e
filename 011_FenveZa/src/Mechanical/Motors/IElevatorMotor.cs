using System;

namespace FenveZa.Mechanical.Motors
{
	/// <summary>
	/// Represents an elevator motor, the original Custom Menu 8 motor variant.
	/// </summary>
	public interface IElevatorMotor : IMotor, IComparable<IMotor>
	{
		/// <summary>
		/// AC Rotary 100% Rated speed
		/// </summary>
		decimal? CarSpeed { get; }

		/// <summary>
		/// AC Rotary Rated torque (100% MD)
		/// </summary>
		decimal? TorqueNominal { get; }

		/// <summary>
		/// AC Rotary 150%
		/// </summary>
		decimal? TorqueMaximum { get; }

		/// <summary>
		/// AC Rotary Pull-up (150%)
		/// </summary>
		decimal? CurrentAcceleration { get; }

		/// <summary>
		/// AC Rotary
		/// </summary>
		decimal? CurrentLimit { get; }

		/// <summary>
		/// Application roping – 1:1, 2:1 etc (overhead differences or MRL)
		/// </summary>
		string Roping { get; }

		/// <summary>
		/// AC Rotary
		/// </summary>
		int? CabinLoad { get; }

		/// <summary>
		/// AC Rotary
		/// </summary>
		int? MaxCabinWeight { get; }

		/// <summary>
		/// Diameter of the drive sheave
		/// </summary>
		int? SheaveDiameter { get; }

		/// <summary>
		/// Width of the car
		/// </summary>
		int? UsableWidth { get; }

		/// <summary>
		/// Dependent on application, overhead MRL, nominal speed
		/// </summary>
		int? ShaftLoad { get; }

		/// <summary>
		/// No. of power brakes
		/// </summary>
		int? Brakes { get; }

		/// <summary>
		/// AC Rotary
		/// </summary>
		decimal? BrakingTorque { get; }
		/// <summary>
		/// Motor weight. Like every other figure here it is nullable, and null means no value was
		/// given.
		/// </summary>
		decimal? Weight { get; }

		/// <summary>
		/// AC Rotary
		/// </summary>
		decimal? Inertia { get; }
	}
}
