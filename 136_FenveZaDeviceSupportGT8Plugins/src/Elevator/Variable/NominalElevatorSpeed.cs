/*
 * Fixes the nominal elevator speed variable to the range 0 to 10000, whatever the device's mode or
 * parameters.
 */
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.GT8.Plugins.Elevator.Variable
{
    [DeviceVariableMetadataAttributes("VM_EX00_NOMINAL_ELEVATOR_SPEED", 0, new int[] {8, 9, 33, 70})]
    public class NominalElevatorSpeed : IDeviceVariableExtension
    {
        #region IDeviceVariableExtension Members

        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            return 10000;
        }

        #endregion
    }
}
