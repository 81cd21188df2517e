/*
 * Gives a symmetric range for the speed or frequency reference: ±550 in open loop, ±50000 in RFC-A
 * and RFC-S, and 0 for any other mode. Minimum is the negated Maximum, so both ends follow the
 * mode together.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Properties;

namespace FenveZa.DeviceSupport.GT8.Plugins.Elevator.Variable
{
    [DeviceVariableMetadataAttributes("VM_SPEED_FREQ_REF", 0, new int[] {8, 9, 33, 70})]
    public class SpeedFrequencyReference : IDeviceVariableExtension
    {
        #region IDeviceVariableExtension Members

        public decimal Minimum(IDevice device)
        {
            return -Maximum(device);
        }

        public decimal Maximum(IDevice device)
        {
            decimal refValue = 0;
            long mode = device.Mode.Value;
            switch (mode)
            {
                case GT8Mode.OpenLoop:
                    refValue = 550;
                    break;

                case GT8Mode.RfcA:
                case GT8Mode.RfcS:
                    refValue = 50000;
                    break;
            }

            return refValue;
        }

        #endregion
    }
}
