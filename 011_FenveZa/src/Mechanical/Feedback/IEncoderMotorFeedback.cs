using System;
using System.Collections.Generic;

namespace FenveZa.Mechanical.Feedback
{
	/// <summary>
	/// Interface representing a primary position feedback device, commonly
	/// referred to as an encoder.
	/// </summary>
	/// <remarks>
	/// IEncoder was not used to as an interface name as it conflicted with an
	/// existing class
	/// </remarks>
	public interface IEncoderMotorFeedback : IMotorFeedback, IComparable<IEncoderMotorFeedback>, IAssociatedMechanicalDevices
	{
		/// <summary>
		/// Specifies an encoder code from a set of possible codes
		/// </summary>
		/// <remarks>
		/// It is not straightforward to know which codes should be involved in
		/// which device, hence they are all listed in Codes but it will depend
		/// on the device which one is used.
		/// </remarks>
		IEnumerable<string> Codes { get; }

		/// <summary>
		/// Protocol of the feedback device
		/// </summary>
		string Protocol { get; }

		/// <summary>
		/// A more specific description of the protocol
		/// </summary>
		EncoderType EncoderType { get; }

		/// <summary>
		/// Feedback protocol
		/// </summary>
		int? EncoderTypeIndex { get; }

		/// <summary>
		/// Feedback supply mode
		/// </summary>
		int? SupplyVoltageIndex { get; }

		/// <summary>
		/// Auto Config / Auto Commutate Resolver Enable
		/// </summary>
		bool? AutoConfiguration { get; }

		/// <summary>
		/// Comms data bit length
		/// </summary>
		decimal? CommsBits { get; }

		/// <summary>
		/// Comms bit rate smart card
		/// </summary>
		int? CommsBaudRateIndex { get; }

		/// <summary>
		/// Damping resistors in encoder
		/// </summary>
		decimal? TerminationSelect { get; }

		/// <summary>
		/// Resolver poles ——DD
		/// </summary>
		int? ResolverPoles { get; }

		/// <summary>
		/// Resolver excitation frequency ——DD
		/// </summary>
		int? ResolverExcitationIndex { get; }

		/// <summary>
		/// No. of turn data bits
		/// </summary>
		int? RotaryTurnBits { get; }

		/// <summary>
		/// Lines Per revolution
		/// </summary>
		int? LinesPerRevolution { get; }

		/// <summary>
		/// Linear motor feedback type
		/// </summary>
		bool? IsLinear { get; }

		/// <summary>
		/// Comms pole pitch
		/// </summary>
		int? LinearCommsPitch { get; }

		/// <summary>
		/// Line pole pitch
		/// </summary>
		int? LinearLinePitch { get; }

		/// <summary>
		/// Comms and line pitch pole pitch units
		/// </summary>
		int? LinearCommsAndLinePitchUnits { get; }

		/// <summary>
		/// Loss of feedback trip — DD - Trip Detect
		/// </summary>
		int? ErrorDetectionLevel { get; }

		/// <summary>
		/// Additional encoder power-up time — Encoder Power-up Time Out
		/// </summary>
		decimal? AdditionalPowerUpDelay { get; }

		/// <summary>
		/// Feedback filter — Feedback Filter Type/ Cut Off/
		/// </summary>
		int? FeedbackFilter { get; }

		/// <summary>
		/// Prescale feedback (N:M) — Rotary Ratio 
		/// </summary>
		int? NormalisationTurns { get; }

		/// <summary>
		/// Reverse position feedback — Position Feedback Direction
		/// </summary>
		bool? FeedbackReverse { get; }

		/// <summary>
		/// Speed Feedback Calculation Time
		/// </summary>
		int? CalculationTime { get; }

		/// <summary>
		/// Additional option configuration
		/// </summary>
		int? AdditionalConfiguration { get; }
	}
}
