using FenveZa.Devices;
using FenveZa.DatabaseClient;


namespace FenveZa.Database.GT8Plugins.Variable
{
    /// <summary>
    /// Limits for VM_SWITCHING_FREQUENCY: a fixed range of 0 to 6.
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_SWITCHING_FREQUENCY")]
    public class SwitchingFrequency : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            return new decimal(6);
        }
    }
}
