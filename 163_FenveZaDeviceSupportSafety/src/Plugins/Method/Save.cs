using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Safety.Plugins.Method
{
    /// <summary>
    /// Method Save class
    /// </summary>
    [DeviceMethodMetadataAttributes("Save", 500, new int[] { 66038, 66039 })]
    public class Save : IDeviceMethodExtension
    {
        #region IDeviceMethodExtension Members

        /// <summary>
        /// Invokes the Method function on a device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="arg1">The first arg.</param>
        /// <param name="arg2">The second arg.</param>
        /// <returns>returns object</returns>
        public object Method(IDevice device, object arg1, object arg2)
        {
            // Changes nothing on the device and ignores both arguments; it only ever returns
            // false.
            return false;
        }

        #endregion
    }
}
