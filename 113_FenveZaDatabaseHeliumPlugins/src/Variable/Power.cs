using FenveZa.Devices;
using FenveZa.Database.HeliumPlugins;
using FenveZa.DatabaseClient;

namespace FenveZa.Database.HeliumPlugins.Variable
{
    /// <summary>
    /// Generates the variable Power.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_POWER")]
    public class Power : IDeviceVariableExtension
    {
        #region IVariableExtension Members

        /// <summary>
        /// Gets the minimum value.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public decimal Minimum(IDevice device)
        {
            // The range is symmetric about zero.
            return -Maximum(device);
        }

        /// <summary>
        /// Gets the maximum value.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public decimal Maximum(IDevice device)
        {
            decimal max = decimal.Zero;

            AcVoltageSet voltage = new AcVoltageSet();
            DriveCurrent current = new DriveCurrent();

            //P = V * I * sqrt(3). Denominator is 1000.
            max = (decimal)1.73205 * voltage.Maximum(device) * current.Maximum(device) / 1000;
            // Limits to 0 to 99.99. For example 480 * 10 * 1.73205 / 1000 is about 8.31, so it
            // passes through unchanged.
            VariableCommon.Clamp(ref max, (decimal)99.99, decimal.Zero);

            return max;
        }

        #endregion
    }
}
