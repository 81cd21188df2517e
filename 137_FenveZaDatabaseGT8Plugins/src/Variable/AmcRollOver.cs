/*
 * Gives VM_AMC_ROLL_OVER the full int range for every device, -2147483648 to 2147483647, converted
 * implicitly to decimal.
 */
using FenveZa.Devices;
using FenveZa.DatabaseClient;


namespace FenveZa.Database.GT8Plugins.Variable
{
    [DeviceVariableMetadataAttributes("VM_AMC_ROLL_OVER")]
    public class AmcRollOver : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return int.MinValue;
        }

        public decimal Maximum(IDevice device)
        {
            return int.MaxValue;
        }
    }
}
