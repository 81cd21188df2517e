/*
 * Gives a symmetric range for drive current: the maximum is menu 11's "FullScaleCurrentKc" limited
 * to 0..99999.999, and the minimum is its negation.
 */
namespace FenveZa.Database.GT8Plugins.Variable
{
    [DatabaseClient.DeviceVariableMetadataAttributes("VM_DRIVE_CURRENT")]
    public class DriveCurrent : DatabaseClient.IDeviceVariableExtension
    {
        public decimal Minimum(Devices.IDevice device)
        {
            return -Maximum(device);
        }

        public decimal Maximum(Devices.IDevice device)
        {
            decimal result = 99999.999M;
            Parameters.Values.PValue pval = device.Menu(11).Parameter("FullScaleCurrentKc").Value;
            // If the parameter can't be read, 99999.999 stays, so Minimum becomes -99999.999; a
            // read of -5 clamps to 0.
            if (pval.StatusOk)
            {
                result = pval.Value;
                VariableCommon.Clamp(ref result, 99999.999M, 0.00M);
            }

            return result;
        }
    }
}
