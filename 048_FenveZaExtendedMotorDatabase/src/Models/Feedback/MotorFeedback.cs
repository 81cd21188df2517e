/*
 * Binds a motor feedback database entry to a device and position interface through SetDevice, so
 * derived feedback types can read them back through these protected properties.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using FenveZa.Devices;
using FenveZa.ExtendedMotorDatabase.Models.Database;
using FenveZa.Mechanical.Feedback;

namespace FenveZa.ExtendedMotorDatabase.Models.Feedback
{
    /// <summary>
    /// Feedback object from a database entry
    /// </summary>
    public abstract class MotorFeedback : DatabaseEntry, IMotorFeedback
    {
        protected IDevice? Device { get; private set; }
        protected IClassifier? Classifier { get; private set; }
        protected Int32 PositionInterface { get; private set; }

        /// <inheritdoc />
        protected MotorFeedback(IDatabaseEntryBuilder builder) : base(builder)
        {
        }

        /// <inheritdoc />
        public void SetDevice(IDevice? device, int positionInterface)
        {
            Device = device;
            // Classifier is copied from the device, and becomes null when the device is null, so
            // both clear together.
            Classifier = device?.Classifier;
            PositionInterface = positionInterface;
        }
    }
}
