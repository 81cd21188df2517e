/*
 * Bounds the user speed or frequency references by mode. Minimum repeats the negative limits
 * locally (-550 or -50000, and 0 otherwise). Maximum delegates to this namespace's
 * SpeedFrequencyReference, so the upper limit changes whenever that class does.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Properties;

namespace FenveZa.DeviceSupport.GT8.Plugins.Elevator.Variable
{
    [DeviceVariableMetadataAttributes("VM_SPEED_FREQ_USER_REFS", 0, new int[] {8, 9, 33, 70})]
    public class SpeedFrequencyUserReference : IDeviceVariableExtension
    {
        #region IDeviceVariableExtension Members

        public decimal Minimum(IDevice device)
        {
            decimal refValue = 0;
            long mode = device.Mode.Value;
            switch (mode)
            {
                case GT8Mode.OpenLoop:
                    refValue = -550;
                    break;

                case GT8Mode.RfcA:
                case GT8Mode.RfcS:
                    refValue = -50000;
                    break;
            }

            return refValue;
        }

        public decimal Maximum(IDevice device)
        {
            // A fresh instance is created on each call. That class has no fields, so nothing
            // carries over between calls.
            SpeedFrequencyReference speedFrequencyReference = new SpeedFrequencyReference();
            return speedFrequencyReference.Maximum(device);
        }

        #endregion
    }
}
