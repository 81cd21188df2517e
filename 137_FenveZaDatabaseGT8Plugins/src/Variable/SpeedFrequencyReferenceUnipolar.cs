/*
 * Gives a unipolar speed/frequency reference range: the minimum is 0, and the maximum is the one
 * SpeedFrequencyReference computes for the device.
 */
namespace FenveZa.Database.GT8Plugins.Variable
{
    [DatabaseClient.DeviceVariableMetadataAttributes("VM_SPEED_FREQ_REF_UNIPOLAR")]
    public class SpeedFrequencyReferenceUnipolar : DatabaseClient.IDeviceVariableExtension
    {
        public decimal Minimum(Devices.IDevice device)
        {
            return 0.00M;
        }

        public decimal Maximum(Devices.IDevice device)
        {
            Variable.SpeedFrequencyReference speedRef = new Variable.SpeedFrequencyReference();
            return speedRef.Maximum(device);
        }
    }
}
