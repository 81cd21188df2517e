/*
 * Fixes the run jerk variable to a constant range from 0 to 107374.1823, with no dependence on the
 * device's mode or parameters.
 */
using FenveZa.Devices;
using FenveZa.Extensions;

namespace FenveZa.DeviceSupport.GT8.Plugins.Elevator.Variable
{
    [DeviceVariableMetadataAttributes("VM_EX00_RUN_JERK_1", 0, new int[] {8, 9, 33, 70})]
    public class RunJerk : IDeviceVariableExtension
    {
        #region IDeviceVariableExtension Members

        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            return 107374.1823M;
        }

        #endregion
    }
}
