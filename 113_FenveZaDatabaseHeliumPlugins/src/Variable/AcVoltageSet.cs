using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Database.HeliumPlugins;
using FenveZa.DatabaseClient;

namespace FenveZa.Database.HeliumPlugins.Variable
{
    /// <summary>
    /// Generates the variable AcVoltage
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_AC_VOLTAGE_SET")]
    public class AcVoltageSet : IDeviceVariableExtension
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
            // Voltage ratings other than 110, 200 and 400 fall through the switch and leave the
            // maximum at zero.
            decimal maximum = decimal.Zero;

            IDeviceConfiguration configDevice = device;
            // The cast has no null check, so a device that is not an IDeviceConfiguration throws
            // here.
            switch (configDevice.Model.Voltage)
            {
                // 110 and 200 share the 240 limit; for example a 200 rating gives a 0 to 240
                // range.
                case 110:
                case 200:
                    maximum = 240;
                    break;
                case 400:
                    maximum = 480;
                    break;
            }

            return maximum;
        }

        #endregion
    }
}
