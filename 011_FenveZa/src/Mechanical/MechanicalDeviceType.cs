using System.ComponentModel;

namespace FenveZa.Mechanical
{
	/// <summary>
	/// Specifies the types of mechanical device
	/// </summary>
	/// <remarks>
	/// This must match the DD enum MotorTypeFlags in MaxEnums.h
	/// </remarks>
	[System.Flags]
	public enum MechanicalDeviceType
	{
		/// <summary>
		/// No type
		/// </summary>
		[Description("None")]
		None = 0 << 0,

		/// <summary>
		/// All types
		/// </summary>
		[Description("All")]
		All = ~0,

		/// <summary>
		/// Asynchronous (induction) motors
		/// </summary>
		[Description("Asynchronous")]
		AsynchronousMotors = 1 << 0,

		/// <summary>
		/// Permanent magnet servo motors (primary and secondary)
		/// </summary>
		[Description("Permanent Magnet Servo")]
		PMServoMotors = 1 << 1,	// Cust menu 7 (c)

		/// <summary>
		/// Permanent magnet process motors (primary only)
		/// </summary>
		[Description("Permanent Magnet Process")]
		PMProcessMotors = 1 << 2,	// No custom menu

		/// <summary>
		/// Elevator motors.
		/// </summary>
		[Description("Elevator")]
		ElevatorMotors = 1 << 3, // Cust menu 8

		/// <summary>
		/// Elevator NA motors。
		/// </summary>
		[Description("Elevator NA")]
		ElevatorMotorsNA = 1 << 4, // Cust menu 10

		/// <summary>
		/// Primary position feedback
		/// </summary>
		[Description("Position Feedback")]
		PositionFeedback = 1 << 5, // Cust menu 2

		/// <summary>
		/// Temperature sensor
		/// </summary>
		[Description("Temperature Feedback")]
		TempFeedback = 1 << 6, // Cust menu 13

		/// <summary>
		/// Holding brake
		/// </summary>
		[Description("Holding Brake")]
		HoldingBrake = 1 << 7, // Cust menu 1

		/// <summary>
		/// Hybrid process motor
		/// </summary>
		[Description("Hybrid Process")]
		HybridProcessMotors = 1 << 8,

		/// <summary>
		/// All custom motors
		/// </summary>
		[Description("All Motors")]
		AllMotors = AsynchronousMotors | PMServoMotors | PMProcessMotors | ElevatorMotors | ElevatorMotorsNA | HybridProcessMotors,

		/// <summary>
		/// All encoders for all motors. Derived set.
		/// </summary>
		[Description("All Feedback")]
		AllFeedback = PositionFeedback | TempFeedback,

		// Motor types of the motor and feedback setup (064, 072) that no type above stands for; bits chosen.
		[Description("Lead Screw")]
		LeadScrewMotor = 1 << 9,

		[Description("Linear Actuator")]
		LinearActuatorMotor = 1 << 10,

		[Description("Stepper")]
		Stepper = 1 << 11,

		[Description("Switched Reluctance")]
		SrMotor = 1 << 12,

		[Description("Brushless DC")]
		BLDC = 1 << 13
	}
}
