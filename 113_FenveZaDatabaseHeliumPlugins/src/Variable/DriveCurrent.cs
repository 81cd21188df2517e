using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Properties;
using FenveZa.Database.HeliumPlugins;
using FenveZa.DatabaseClient;

namespace FenveZa.Database.HeliumPlugins.Variable
{
    /// <summary>
    /// Generates the variable DriveCurrent
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_DRIVE_CURRENT")]
    public class DriveCurrent : IDeviceVariableExtension
    {
        #region IVariableExtension Members

        /// <summary>
        /// Gets the minimum value.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public decimal Minimum(IDevice device)
        {
            // The range is symmetric about zero, so a full scale of 50 gives -50 to 50.
            return -Maximum(device);
        }

        /// <summary>
        /// Gets the maximum value.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public decimal Maximum(IDevice device)
        {
            IDeviceConfiguration configDevice = device;
            // The property must be an IConstantValueProperty; any other type, or no property at
            // all, gives a zero limit.
            IConstantValueProperty fsci = configDevice.Model.Property("FullScaleCurrentKc") as IConstantValueProperty;

            if (fsci != null)
            {
                return fsci.Value.AsDecimal;
            }
            // A zero maximum also makes the minimum zero, which leaves an empty range.
            return decimal.Zero;
        }

        #endregion
    }
}
