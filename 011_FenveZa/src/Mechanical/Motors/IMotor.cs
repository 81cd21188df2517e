using FenveZa.Devices;

namespace FenveZa.Mechanical.Motors
{
	/// <summary>
	/// Base contract shared by every motor kind. Each rating is nullable so that a value which has
	/// not been given can be told apart from zero.
	/// </summary>
	public interface IMotor : IMechanicalDevice, IAssociatedMechanicalDevices
	{
		/// <summary>
		/// When true, Speed is an electrical speed rather than a mechanical one, as the Speed
		/// remarks describe.
		/// </summary>
		bool IsPermanentMagnet { get; }

		/// <summary>
		/// Motor rated voltage — Line-line RMS @ rated load, rated speed (must be &lt;
		/// Maximum Controller Voltage )
		/// </summary>
		int? Voltage { get; }

		/// <summary>
		/// Rated motor current — Rated Current
		/// </summary>
		decimal? CurrentNominal { get; }

		/// <summary>
		/// No.of motor poles — Number of poles
		/// </summary>
		int? Poles { get; }

		/// <summary>
		/// PolePairs and Poles are separate members, so nothing in this interface forces them to
		/// agree.
		/// </summary>
		int? PolePairs { get; }

		/// <summary>
		/// Frame code of the motor — Motor Frame Number
		/// </summary>
		int? FrameSize { get; }

		/// <summary>
		/// Nominal speed — Rated speed
		/// </summary>
		/// <remarks>
		/// Returns a mechanical (Async) or electrical (PM) motor speed depending
		/// on the derived class.
		/// </remarks>
		decimal? Speed { get; }

		/// <summary>
		/// Rated motor power. It is null when the value has not been given.
		/// </summary>
		decimal? Power { get; }

		/// <summary>
		/// Series name of motor from database
		/// </summary>
		string Series { get; }

		/// <summary>
		/// Length of motor from database
		/// </summary>
		/// <example>AC Rotary "Motor type"</example>
		string Length { get; }

		/// <summary>
		/// Binds the motor to a drive. Unlike IMotorFeedback.SetDevice, it takes no interface
		/// index.
		/// </summary>
		void SetDevice(IDevice device);
	}
}
