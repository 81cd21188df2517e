using FenveZa.Devices;
using FenveZa.Properties;
using FenveZa.Database.HeliumPlugins;
using FenveZa.DatabaseClient;

namespace FenveZa.Database.HeliumPlugins.Variable
{
    /// <summary>
    /// Generates the variable DcVoltage
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_DC_VOLTAGE")]
    public class DcVoltage : IDeviceVariableExtension
    {
        #region IVariableExtension Members

        /// <summary>
        /// Gets the minimum value.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public decimal Minimum(IDevice device)
        {
            //Return the absolute minimum.
            return decimal.Zero;
        }

        /// <summary>
        /// Gets the maximum value.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public decimal Maximum(IDevice device)
        {
            // Ratings other than 110, 200 and 400 leave the maximum at zero.
            decimal maximum = decimal.Zero;

            IDeviceConfiguration configDevice = device;
            // A device that is not an IDeviceConfiguration fails here, because the result of the
            // as-cast is used unchecked.
            switch (configDevice.Model.Voltage)
            {
                // 110 and 200 share the 473 limit, and 400 gets 942.
                case 110:
                case 200:
                    maximum = 473;
                    break;
                case 400:
                    maximum = 942;
                    break;
            }

            return maximum;
        }

        #endregion
    }
}
