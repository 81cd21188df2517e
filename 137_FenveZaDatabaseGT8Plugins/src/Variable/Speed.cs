/*
 * Derives the speed range as twice the SpeedFrequencyReference bounds, capped at ±50000 for every
 * mode.
 */
namespace FenveZa.Database.GT8Plugins.Variable
{
    [DatabaseClient.DeviceVariableMetadataAttributes("VM_SPEED")]
    public class Speed : DatabaseClient.IDeviceVariableExtension
    {
        public decimal Minimum(Devices.IDevice device)
        {
            decimal min;
            Variable.SpeedFrequencyReference speedRef = new Variable.SpeedFrequencyReference();
            // A reference minimum of -30000 doubles to -60000 and clamps to -50000; in open loop
            // -599 becomes -1198, which is inside the range.
            min = speedRef.Minimum(device) * 2M;
            VariableCommon.Clamp(ref min, 0.00M, -50000M);
            return min;
        }

        public decimal Maximum(Devices.IDevice device)
        {
            decimal max;
            Variable.SpeedFrequencyReference speedRef = new Variable.SpeedFrequencyReference();
            max = speedRef.Maximum(device) * 2M;
            // The doubled maximum is kept within [0, 50000].
            VariableCommon.Clamp(ref max, 50000M, 0.00M);
            return max;
        }
    }
}
