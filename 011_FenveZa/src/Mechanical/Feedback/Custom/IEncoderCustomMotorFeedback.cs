using System;
using System.Collections.Generic;

namespace FenveZa.Mechanical.Feedback.Custom
{
	/// <summary>
	/// Used to enable an encoder to be defined by a user
	/// </summary>
	public interface IEncoderCustomMotorFeedback : ICustomMotorFeedback, IEncoderMotorFeedback
	{
		/// <summary>
		/// The new members hide the read-only members of IEncoderMotorFeedback with settable
		/// versions, so a user can define every encoder field. Through the base interface the same
		/// members are seen as read-only.
		/// </summary>
		new IEnumerable<string> Codes { get; set; }

		/// <summary>
		/// Protocol of the feedback device
		/// </summary>
		new string Protocol { get; set; }

		/// <summary>
		/// The Description text of EncoderType values is what gets shown, so a value set here
		/// should be a defined member of the enum.
		/// </summary>
		new EncoderType EncoderType { get; set; }

		/// <summary>
		/// Feedback protocol
		/// </summary>
		new int? EncoderTypeIndex { get; set; }

		/// <summary>
		/// Feedback supply mode
		/// </summary>
		new int? SupplyVoltageIndex { get; set; }

		/// <summary>
		/// Auto Config / Auto Commutate Resolver Enable
		/// </summary>
		new bool? AutoConfiguration { get; set; }

		/// <summary>
		/// Comms data bit length
		/// </summary>
		new decimal? CommsBits { get; set; }

		/// <summary>
		/// Comms bit rate smart card
		/// </summary>
		new int? CommsBaudRateIndex { get; set; }

		/// <summary>
		/// Damping resistors in encoder
		/// </summary>
		new decimal? TerminationSelect { get; set; }

		/// <summary>
		/// Resolver poles ——DD
		/// </summary>
		new int? ResolverPoles { get; set; }

		/// <summary>
		/// Resolver excitation frequency ——DD
		/// </summary>
		new int? ResolverExcitationIndex { get; set; }

		/// <summary>
		/// No. of turn data bits
		/// </summary>
		new int? RotaryTurnBits { get; set; }

		/// <summary>
		/// Lines Per revolution
		/// </summary>
		new int? LinesPerRevolution { get; set; }

		/// <summary>
		/// Linear motor feedback type
		/// </summary>
		new bool? IsLinear { get; set; }

		/// <summary>
		/// Comms pole pitch
		/// </summary>
		new int? LinearCommsPitch { get; set; }

		/// <summary>
		/// Line pole pitch
		/// </summary>
		new int? LinearLinePitch { get; set; }

		/// <summary>
		/// Comms and line pitch pole pitch units
		/// </summary>
		new int? LinearCommsAndLinePitchUnits { get; set; }

		/// <summary>
		/// Loss of feedback trip — DD - Trip Detect
		/// </summary>
		new int? ErrorDetectionLevel { get; set; }

		/// <summary>
		/// Additional encoder power-up time — Encoder Power-up Time Out
		/// </summary>
		new decimal? AdditionalPowerUpDelay { get; set; }

		/// <summary>
		/// Feedback filter — Feedback Filter Type/ Cut Off/
		/// </summary>
		new int? FeedbackFilter { get; set; }

		/// <summary>
		/// Prescale feedback (N:M) — Rotary Ratio 
		/// </summary>
		new int? NormalisationTurns { get; set; }

		/// <summary>
		/// Reverse position feedback — Position Feedback Direction
		/// </summary>
		new bool? FeedbackReverse { get; set; }

		/// <summary>
		/// Speed Feedback Calculation Time
		/// </summary>
		new int? CalculationTime { get; set; }

		/// <summary>
		/// Additional option configuration
		/// </summary>
		new int? AdditionalConfiguration { get; set; }
	}
}
