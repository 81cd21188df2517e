using System.Collections.Generic;
using FenveZa.ExtendedMotorDatabase.Models.Brakes;
using FenveZa.ExtendedMotorDatabase.Models.Database;
using FenveZa.ExtendedMotorDatabase.Models.Feedback;
using FenveZa.ExtendedMotorDatabase.Models.Motors;
using FenveZa.Mechanical.Brakes;
using FenveZa.Mechanical.Feedback;
using FenveZa.Mechanical.Motors;

namespace FenveZa.ExtendedMotorDatabase.Models
{
    /// <summary>
    /// Models an enumerable of database entries and exposes logical lists of motors and brakes
    /// </summary>
    public interface IExtendedMotorDatabaseEntries : IEnumerable<IDatabaseEntry>
    {
        /// <summary>
        /// Gets the motors from the associated database.
        /// </summary>
        /// <value>
        /// All motors.
        /// </value>
        IEnumerable<IMotor> AllMotors { get; }

        /// <summary>
        /// Gets the permanent magnet servo motors.
        /// </summary>
        /// <value>The permanent magnet servo motors.</value>
        IEnumerable<IPermanentMagnetServoMotor> PermanentMagnetServoMotors { get; }

        /// <summary>
        /// Gets the permanent magnet process motors.
        /// </summary>
        /// <value>The permanent magnet process motors.</value>
        IEnumerable<IPermanentMagnetProcessMotor> PermanentMagnetProcessMotors { get; }

        /// <summary>
        /// Gets the hybrid process motors.
        /// </summary>
        /// <value>The hybrid process motors.</value>
        IEnumerable<IHybridProcessMotor> HybridProcessMotors { get; }

        /// <summary>
        /// Gets the elevator na motors.
        /// </summary>
        /// <value>The elevator na motors.</value>
        IEnumerable<IElevatorNAMotor> ElevatorNAMotors { get; }

        /// <summary>
        /// Gets the elevator motors.
        /// </summary>
        /// <value>The elevator motors.</value>
        IEnumerable<IElevatorMotor> ElevatorMotors { get; }

        /// <summary>
        /// Gets the asynchronous motors.
        /// </summary>
        /// <value>The asynchronous motors.</value>
        IEnumerable<IAsynchronousMotor> AsynchronousMotors { get; }

        /// <summary>
        /// Gets the all brakes.
        /// </summary>
        /// <value>All brakes.</value>
        IEnumerable<IMotorBrake> AllBrakes { get; }

        /// <summary>
        /// Gets the holding brakes.
        /// </summary>
        /// <value>The holding brakes.</value>
        IEnumerable<IHoldingMotorBrake> HoldingBrakes { get; }

        /// <summary>
        /// Gets the all feedback devices.
        /// </summary>
        /// <value>The all feedback devices.</value>
        IEnumerable<IMotorFeedback> AllFeedback { get; }

        /// <summary>
        /// Gets the encoder feedback devices.
        /// </summary>
        /// <value>The encoder feedback devices.</value>
        IEnumerable<IEncoderMotorFeedback> EncoderFeedbackDevices { get; }

    }
}
