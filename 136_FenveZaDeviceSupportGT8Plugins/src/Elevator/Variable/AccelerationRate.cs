/*
 * Gives the allowed range of an acceleration rate variable. The bottom is always 0, and the top is
 * 3200 in open-loop, RFC-A or RFC-S mode.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Properties;

namespace FenveZa.DeviceSupport.GT8.Plugins.Elevator.Variable
{
    [DeviceVariableMetadataAttributes("VM_ACCEL_RATE", 0, new int[] {8, 9, 33, 70})]
    public class AccelerationRate : IDeviceVariableExtension
    {
        #region IDeviceVariableExtension Members

        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            decimal maximum = 0;
            long mode = device.Mode.Value;
            // Any other mode leaves the maximum at 0, so the range collapses to 0..0.
            switch (mode)
            {
                case GT8Mode.OpenLoop:
                    maximum = 3200;
                    break;

                case GT8Mode.RfcA:
                case GT8Mode.RfcS:
                    maximum = 3200;
                    break;
            }

            maximum.Clamp(3200, 0);
            return maximum;
        }

        #endregion
    }
}
