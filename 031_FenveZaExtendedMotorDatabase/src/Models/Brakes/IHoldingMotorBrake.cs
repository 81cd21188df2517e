using System;
using FenveZa.ExtendedMotorDatabase.Models.Database;

namespace FenveZa.ExtendedMotorDatabase.Models.Brakes
{
    /// <summary>
    /// Interface for holding brakes
    /// </summary>
    public interface IHoldingMotorBrake : IMotorBrake, IDatabaseEntry, IComparable<IHoldingMotorBrake>
    {
        /// <summary>
        /// Gets the Brake Type.
        /// </summary>
        /// <value>The type of the brake</value>
        string BrakeType { get; }

        /// <summary>
        /// Gets the brake enable.
        /// </summary>
        /// <value>The brake enable.</value>
        string Enable { get; }

        /// <summary>
        /// Gets the Brake Delay.
        /// </summary>
        /// <value>The brake delay</value>
        decimal BrakeDelay { get; }

        /// <summary>
        /// Gets the post brake release delay.
        /// </summary>
        /// <value>The post brake release delay</value>
        decimal PostBrakeReleaseDelay { get; }

        /// <summary>
        /// Gets the brake apply delay.
        /// </summary>
        /// <value>The brake apply delay</value>
        decimal BrakeApplyDelay { get; }
    }
}
