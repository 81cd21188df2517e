using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using NLog;

namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Variable
{
    /// <summary>
    /// This is a FenveZa Variable extension for the Unidrive device drive current range. As this range depends on the drive rating, we need to get this from the drive.
    /// </summary>
    [DeviceVariableMetadataAttributes(
        name: "VM_DRIVE_CURRENT",
        family: 3)]
    public class DriveCurrent : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        #region IDeviceVariableExtension

        /// <summary>
        /// Gets the minimum.
        /// </summary>
        /// <param name="device">The device</param>
        /// <returns>The minimum value</returns>
        public decimal Minimum(IDevice device)
        {
            // Symmetric about zero; FullScaleCurrentKc is read again on every call.
            return -Maximum(device);
        }

        /// <summary>
        /// Gets the maximum.
        /// </summary>
        /// <param name="device">The device</param>
        /// <returns>The maximum value</returns>
        public decimal Maximum(IDevice device)
        {
            // Used only when FullScaleCurrentKc cannot be read. Otherwise the full-scale current
            // sets the bound, e.g. 12.5 gives -12.5 to 12.5.
            decimal maximum = 9999.99m;
            IParameter currentRating = device?.Parameter("FullScaleCurrentKc");
            if (currentRating != null && currentRating.Value.StatusOk)
            {
                maximum = currentRating.Value.AsDecimal;
            }
            else
            {
                Log.Warn("Parameter FullScaleCurrentKc does not exist, cannot evaluate VM_DRIVE_CURRENT, using default range");
            }
            maximum.Clamp(9999.99m, 0m);

            return maximum;
        }

        #endregion IDeviceVariableExtension
    }
}
