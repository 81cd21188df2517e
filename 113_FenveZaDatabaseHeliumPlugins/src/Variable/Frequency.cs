using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Database.HeliumPlugins;
using FenveZa.DatabaseClient;

namespace FenveZa.Database.HeliumPlugins.Variable
{
    /// <summary>
    /// Generates the variable Frequency.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_FREQUENCY_REFERENCE")]
    public class Frequency : IDeviceVariableExtension
    {
        #region IVariableExtension Members

        /// <summary>
        /// Gets the minimum value.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public decimal Minimum(IDevice device)
        {
            // The range is symmetric, so a clamp of 50 gives -50 to 50.
            return -Maximum(device);
        }

        /// <summary>
        /// Gets the maximum value.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public decimal Maximum(IDevice device)
        {
            // 300 is used only when the device has no MaxReferenceClamp parameter.
            decimal maximum = 300;

            IParameter maxReferenceparam = device.Parameter("MaxReferenceClamp");
            if (maxReferenceparam != null)
            {
                maximum = maxReferenceparam.Value.AsDecimal;
            }

            return maximum;
        }

        #endregion
    }
}
