/*
 * A fixed range for VM_HIGH_DC_VOLTAGE, zero to 1500; the device is never read.
 */
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
    [DeviceVariableMetadataAttributes("VM_HIGH_DC_VOLTAGE", 0)]
    public class HighDcVoltage : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            return 1500;
        }
    }
}
