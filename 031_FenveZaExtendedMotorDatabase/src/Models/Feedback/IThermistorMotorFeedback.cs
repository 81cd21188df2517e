using System;
using FenveZa.ExtendedMotorDatabase.Models.Database;

namespace FenveZa.ExtendedMotorDatabase.Models.Feedback
{
    /// <summary>
    /// Interface for thermistor based feedback devices
    /// </summary>
    public interface IThermistorMotorFeedback : IMotorFeedback, IDatabaseEntry, IComparable<IThermistorMotorFeedback>
    {
        /// <summary>
        /// Gets the thermistor type index.
        /// </summary>
        /// <value>The type of the thermistor.</value>
        decimal ThermistorType { get; }

        /// <summary>
        /// Gets the trip threshold.
        /// </summary>
        /// <value>The trip threshold.</value>
        decimal TripThreshold { get; }

        /// <summary>
        /// Gets the reset threshold.
        /// </summary>
        /// <value>The reset threshold.</value>
        decimal ResetThreshold { get; }

        /// <summary>
        /// Gets the fault detect.
        /// </summary>
        /// <value>The fault detect.</value>
        decimal FaultDetect { get; }

        /// <summary>
        /// Gets the maximum reference clamp.
        /// </summary>
        /// <value>The maximum reference clamp.</value>
        decimal MaximumReferenceClamp { get; }
    }
}
