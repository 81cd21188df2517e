/*
 * Bounds VM_REGEN_REACTIVE symmetrically around 0, with a ceiling of 1000.0.
 */
using FenveZa.Devices;
using FenveZa.DatabaseClient;

namespace FenveZa.Database.GT8Plugins.Variable
{
    [DeviceVariableMetadataAttributes("VM_REGEN_REACTIVE")]
    public class RegenerationReactive : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return -Maximum(device);
        }

        public decimal Maximum(IDevice device)
        {
            // new decimal(10000, 0, 0, false, 1) is 1000.0. Only in Regen mode is it passed
            // through Clamp with 1000 and 0.
            decimal regenerationReactiveMaximum = new decimal(10000, 0, 0, false, 1);

            if (device.Mode.Value == GT8Mode.Regen)
            {
                VariableCommon.Clamp(ref regenerationReactiveMaximum, new decimal(1000), 0.0M);
            }

            return regenerationReactiveMaximum;
        }
    }
}
