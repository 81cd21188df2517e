/*
 * Bounds VM_TORQUE_CURRENT_UNIPOLAR from 0 to TorqueCurrent's maximum. It keeps the motor
 * selection logic while dropping the negative half.
 */
using FenveZa.Devices;
using FenveZa.DatabaseClient;


namespace FenveZa.Database.GT8Plugins.Variable
{
    [DeviceVariableMetadataAttributes("VM_TORQUE_CURRENT_UNIPOLAR")]
    public class TorqueCurrentUnipolar : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            TorqueCurrent torqueCurrent = new TorqueCurrent();
            return torqueCurrent.Maximum(device);
        }
    }
}
