using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Options.Plugins.SLM.Method
{
    /// <summary>
    /// This <see cref="IDeviceMethodExtension"/> provides the save method for a Safe Motion Module.
    /// The expectation is that this method will direct the device to persist its configuration to non-volatile memory.
    /// </summary>
    [DeviceMethodMetadataAttributes("Save", 100, 65643)]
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
            // Always false for any input. Neither argument is read and nothing is sent to the
            // module.
            return false;
        }
    }
}
