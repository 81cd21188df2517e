/*
 * Gives the VM_USER_CURRENT_HIGH_RES variable the same fixed range as UserCurrent, -1000 to 1000,
 * for any device.
 */
using FenveZa.DatabaseClient;
using FenveZa.Devices;

namespace FenveZa.Database.ElevatorPlugins.Variable
{
    /// <summary>
    /// Plug-In Number: 000.094
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_USER_CURRENT_HIGH_RES")]
    public class UserCurrentHighResolution : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            // Mirrors Maximum, which keeps the range symmetric.
            return -Maximum(device);
        }

        public decimal Maximum(IDevice device)
        {
            return new decimal(1000);
        }
    }    
}
