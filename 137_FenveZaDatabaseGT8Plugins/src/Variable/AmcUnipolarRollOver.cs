/*
 * Bounds VM_AMC_UNIPOLAR_ROLL_OVER from 0 up to AmcRollOver's maximum of 2147483647, using a new
 * AmcRollOver on each call.
 */
using FenveZa.Devices;
using FenveZa.DatabaseClient;


namespace FenveZa.Database.GT8Plugins.Variable
{
    [DeviceVariableMetadataAttributes("VM_AMC_UNIPOLAR_ROLL_OVER")]
    public class AmcUnipolarRollOver : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            AmcRollOver amcRollOver = new AmcRollOver();
            return amcRollOver.Maximum(device);
        }
    }
}
