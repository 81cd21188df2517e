/*
 * Reads and writes the power-module count stored in menu 11 parameter 71; reads report at least 1
 * and writes accept only int values.
 */
namespace FenveZa.Database.GT8Plugins.Property
{
    [DatabaseClient.DevicePropertyMetadataAttributes("NumberOfPowerModules")]
    public class NumberOfPowerModules : DatabaseClient.IDevicePropertyExtension
    {
        public object GetProperty(Devices.IDevice device)
        {
            Parameters.Values.PValue pval = device.Menu(11).Parameter(71).GetValue();

            // A failed read or a stored value below 1, such as 0, reports 1, so callers always get
            // a count of at least one.
            if ((pval.StatusOk) && (pval.AsInt >= 1))
            {
                return pval.AsInt;
            }
            else
            {
                return 1;
            }
        }

        public bool SetProperty(Devices.IDevice device, object arg1, object arg2, object arg3)
        {
            bool result = false;

            // A non-int arg1, including a boxed long or null, is rejected with false; arg2 and
            // arg3 are ignored.
            if (arg1 is int)
            {
                Parameters.Values.PValue pval = new Parameters.Values.PValue((int)arg1);

                // Success depends only on the status returned by SetValue; no range check is
                // applied here.
                if (Parameters.Values.PValue.IsValueStatusOk(device.Menu(11).Parameter(71).SetValue(pval)))
                {
                    result = true;
                }
            }

            return result;
        }
    }
}
