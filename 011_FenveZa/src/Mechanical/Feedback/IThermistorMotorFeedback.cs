using System;

namespace FenveZa.Mechanical.Feedback
{
	/// <summary>
	/// Interface representing a temperature feedback device, commonly referred
	/// to as a Thermistor.
	/// </summary>
	/// <remarks>
	/// IThermistor was not used to as an interface name as it conflicted with an
	/// existing class
	/// </remarks>
	public interface IThermistorMotorFeedback : IMotorFeedback, IComparable<IThermistorMotorFeedback>
	{
		/// <summary>
		/// Thermistor type
		/// </summary>
		decimal ThermistorType { get; }

		/// <summary>
		/// Motor thermistor trip threshold — Thermistor Trip Threshold
		/// </summary>
		decimal TripThreshold { get; }

		/// <summary>
		/// Motor thermistor re-set threshold — Thermistor Reset Threshold
		/// </summary>
		decimal ResetThreshold { get; }

		/// <summary>
		/// Motor thermistor fault detect threshold — Open Circuit Voltage and
		/// Short Circuit Resistance
		/// </summary>
		/// <note>dropdown inside</note>
		decimal FaultDetect { get; }

		/// <summary>
		/// Motor thermistor maximum speed clamping reference — Thermistor Clamp Reference
		/// </summary>
		decimal MaximumReferenceClamp { get; }
	}
}
