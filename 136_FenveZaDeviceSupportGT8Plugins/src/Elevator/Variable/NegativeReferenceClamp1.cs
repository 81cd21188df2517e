/*
 * Bounds a negative reference clamp variable by drive mode: -550..550 in open loop and
 * -50000..50000 in RFC-A or RFC-S. Minimum and Maximum each read the mode on their own and return
 * mirror-image values.
 */
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.GT8.Plugins.Elevator.Variable
{
    [DeviceVariableMetadataAttributes("VM_NEGATIVE_REF_CLAMP1", 0, new int[] {8, 9, 33, 70})]
    public class NegativeReferenceClamp1 : IDeviceVariableExtension
    {
        #region IDeviceVariableExtension Members

        public decimal Minimum(IDevice device)
        {
            decimal minimum = 0;
            long mode = device.Mode.Value;
            // Modes other than the three handled ones fall through with the initial 0.
            switch (mode)
            {
                case GT8Mode.OpenLoop:
                    minimum = -550;
                    break;

                case GT8Mode.RfcA:
                case GT8Mode.RfcS:
                    minimum = -50000;
                    break;
            }

            return minimum;
        }

        public decimal Maximum(IDevice device)
        {
            decimal maximum = 0;
            long mode = device.Mode.Value;
            // Mirrors Minimum with the sign flipped, so for an unrecognised mode the range becomes
            // 0..0.
            switch (mode)
            {
                case GT8Mode.OpenLoop:
                    maximum = 550;
                    break;

                case GT8Mode.RfcA:
                case GT8Mode.RfcS:
                    maximum = 50000;
                    break;
            }

            return maximum;
        }

        #endregion
    }
}
