/*
 * Limits the user current variable to -1000..1000. Minimum negates Maximum, so changing the one
 * constant moves both ends.
 */
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.GT8.Plugins.Elevator.Variable
{
    [DeviceVariableMetadataAttributes("VM_USER_CURRENT", 0, new int[] {8, 9, 33, 70})]
    public class UserCurrent : IDeviceVariableExtension
    {
        #region IDeviceVariableExtension Members

        public decimal Minimum(IDevice device)
        {
            return -Maximum(device);
        }

        public decimal Maximum(IDevice device)
        {
            return 1000;
        }

        #endregion
    }
}
