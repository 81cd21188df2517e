using FenveZa.Devices;
using FenveZa.Properties;
using FenveZa.Database.HeliumPlugins;
using FenveZa.DatabaseClient;

namespace FenveZa.Database.HeliumPlugins.Variable
{
    /// <summary>
    /// Generates the variable RatedCurrent
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_RATED_CURRENT")]
    public class RatedCurrent : IDeviceVariableExtension
    {
        #region IVariableExtension Members

        /// <summary>
        /// Gets the minimum value.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public decimal Minimum(IDevice device)
        {
            // Rated current cannot be negative.
            return decimal.Zero;
        }

        /// <summary>
        /// Gets the maximum value.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public decimal Maximum(IDevice device)
        {
            IDeviceConfiguration configDevice = device;
            // Returns zero unless the model has HDDriveRatedCurrentA as an IConstantValueProperty.
            IConstantValueProperty ratedCurrent = configDevice.Model.Property("HDDriveRatedCurrentA") as IConstantValueProperty;

            if (ratedCurrent != null)
            {
                return ratedCurrent.Value.AsDecimal;
            }
            else
            {
                return decimal.Zero;
            }
           
        }

        #endregion

    }
}
