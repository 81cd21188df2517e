/*
 * Gives a 0-based range for rated current. The maximum is menu 11's "MaxRatedCurrent", scaled by
 * the device model's multiplier when that is above 1, then limited to 0..99999.999.
 */
namespace FenveZa.Database.GT8Plugins.Variable
{
    [DatabaseClient.DeviceVariableMetadataAttributes("VM_RATED_CURRENT")]
    public class RatedCurrent : DatabaseClient.IDeviceVariableExtension
    {
        public decimal Minimum(Devices.IDevice device)
        {
            return 0.00M;
        }

        public decimal Maximum(Devices.IDevice device)
        {
            decimal result = 99999.999M;
            Parameters.Values.PValue pval = device.Menu(11).Parameter("MaxRatedCurrent").Value;
            // If MaxRatedCurrent can't be read, the maximum stays 99999.999.
            if (pval.StatusOk)
            {
                // A null model or a multiplier of 1 or less uses the raw value; 50 with multiplier
                // 2 gives 100.
                if (device.Model is not null && device.Model.Multiplier > 1)
                {
                    result = pval.Value * device.Model.Multiplier;
                }
                else
                {
                    result = pval.Value;
                }
                VariableCommon.Clamp(ref result, 99999.999M, 0.00M);
            }

            return result;
        }
    }
}
