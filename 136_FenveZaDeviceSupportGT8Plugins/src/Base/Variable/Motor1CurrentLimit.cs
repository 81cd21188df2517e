/*
 * A fixed range for VM_MOTOR1_CURRENT_LIMIT, zero to 1000; the device is never read.
 */
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
    [DeviceVariableMetadataAttributes("VM_MOTOR1_CURRENT_LIMIT", 0)]
    public class Motor1CurrentLimit : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            return 1000;
        }
    }
}
