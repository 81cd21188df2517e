/*
 * Gives the VM_USER_CURRENT variable a fixed symmetric range of -1000 to 1000 for any device.
 */
using FenveZa.DatabaseClient;
using FenveZa.Devices;

namespace FenveZa.Database.ElevatorPlugins.Variable
{
    /// <summary>
    /// Plug-In Number: 000.051
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_USER_CURRENT")]
    public class UserCurrent : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            // Derived from Maximum, so the range stays symmetric.
            return -Maximum(device);
        }

        public decimal Maximum(IDevice device)
        {
            return new decimal(1000);
        }
    }    
}
