using System;
using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Database.HeliumPlugins;

namespace FenveZa.Database.HeliumPlugins.Variable
{
    /// <summary>
    /// Generates the variable MotorCurrent.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_MOTOR_CURRENT")]
    public class MotorCurrent : IDeviceVariableExtension
    {
        #region IVariableExtension Members

        /// <summary>
        /// Gets the minimum value.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public decimal Minimum(IDevice device)
        {
            return decimal.Zero;
        }

        /// <summary>
        /// Gets the maximum value.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public decimal Maximum(IDevice device)
        {
            // A missing RatedPowerFactor parameter throws here. A power factor of zero keeps the
            // largest maximum, 1000.
            double ratedPowerFactor = device.Parameter("RatedPowerFactor").Value.AsDouble;

            // Calculate maximum value (i = 100 * sqrt(1.5^2 - (1 - cos(phi)^2)) / cos(phi))
            decimal max = 1000;
            if (ratedPowerFactor != 0)
                max = (decimal)(100 * Math.Sqrt(Math.Pow(1.5, 2) - (1 - Math.Pow(ratedPowerFactor, 2))) / ratedPowerFactor);
            // Limits the result to the range 0 to 1000; for example a power factor of 0.85 gives
            // about 167.3.
            VariableCommon.Clamp(ref max, 1000, decimal.Zero);

            return max;
        }

        #endregion
    }
}
