using FenveZa.Devices;
using FenveZa.ExtendedMotorDatabase.Models.Motors;
using FenveZa.Mechanical.Motors;

namespace FenveZa.ExtendedMotorDatabase.Functions
{
    /// <summary>
    /// Interface for Motor Database Functions.
    /// These are IDE independent static functions of the Motor Database
    /// </summary>
    public interface IMotorDatabaseFunctions
    {
        /// <summary>
        /// Calculates the current gains.
        /// </summary>
        /// <param name="device">The device for which the current gains should be calculated</param>
        /// <param name="motor">The motor.</param>
        /// <param name="kp">The kp.</param>
        /// <param name="ki">The ki.</param>
        void CalculateCurrentGains(IDevice device, IMotor motor, out decimal? kp, out decimal? ki);
    }
}
