/*
 * Gives the switching frequency variable a fixed range of 2 to 7 that ignores the device, so it
 * reads no parameters and logs nothing.
 */
namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Variable
{
    using FenveZa.Devices;

    using NLog;

    [DeviceVariableMetadataAttributes("VM_SWITCHING_FREQUENCY", 3)]
    public class SwitchingFrequency : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return 2;
        }

        public decimal Maximum(IDevice device)
        {
            // Same Maximum for all devices
            return 7;
        }
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
    }
}
