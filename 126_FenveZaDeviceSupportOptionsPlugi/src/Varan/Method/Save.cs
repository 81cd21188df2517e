using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Options.Plugins.Varan.Method
{
    /// <summary>
    /// This <see cref="IDeviceMethodExtension"/> provides the save method for a VARAN multi-axis module.
    /// The expectation is that this method will direct the device to persist its configuration to non-volatile memory.
    /// </summary>
    [DeviceMethodMetadataAttributes("Save", 400, 65974)]
    public class Save : IDeviceMethodExtension
    {
        /// <summary>
        /// This implementation of Save does nothing. This method will not currently be supported
        /// </summary>
        /// <param name="device">The <see cref="IDevice"/> on which this extension operates</param>
        /// <param name="arg1">Device Handle</param>
        /// <param name="arg2">Boolean for direct to psp</param>
        /// <returns>
        /// Always returns false
        /// </returns>
        public object Method(IDevice device, object arg1, object arg2)
        {
            // Always false, whatever is passed. Neither argument is read and nothing is written to
            // the module, so every save is reported as declined.
            return false;
        }
    }
}
