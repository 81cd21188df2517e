using FenveZa.Devices;
using FenveZa.ExtendedMotorDatabase.Models.Database;

namespace FenveZa.ExtendedMotorDatabase.Models.Feedback
{
    /// <summary>
    /// Interface for all feedback devices
    /// </summary>
    public interface IMotorFeedback : IDatabaseEntry
    {
        /// <summary>
        /// Sets the device. This allows the feedback device
        /// to be operated on.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="positionInterface">The position interface.</param>
        void SetDevice(IDevice device, int positionInterface);
    }
}
