/*
 * Gives a one-sided range for the unipolar speed or frequency reference. The minimum is fixed at
 * 0, and the maximum is whatever the HS SpeedFrequencyReference computes from the device's mode
 * and clamp parameters.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Properties;

using NLog;

namespace FenveZa.DeviceSupport.GT8.Plugins.HS.Variable
{
    [DeviceVariableMetadataAttributes("VM_SPEED_FREQ_REF_UNIPOLAR", 0, new int[] {12, 13, 14})]
    public class SpeedFrequencyReferenceUnipolar : IDeviceVariableExtension
    {
        #region IDeviceVariableExtension Members

        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            SpeedFrequencyReference speedFrequencyReference = new SpeedFrequencyReference();
            return speedFrequencyReference.Maximum(device);
        }

        #endregion
    }
}
