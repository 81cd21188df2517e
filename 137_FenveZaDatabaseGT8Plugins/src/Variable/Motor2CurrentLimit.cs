/*
 * Gives VM_MOTOR2_CURRENT_LIMIT a fixed range of 0 to 1000. TorqueCurrent reads this maximum when
 * SelectMotor2Parameters is set.
 */
using FenveZa.Devices;
using FenveZa.DatabaseClient;


namespace FenveZa.Database.GT8Plugins.Variable
{
    [DeviceVariableMetadataAttributes("VM_MOTOR2_CURRENT_LIMIT")]
    public class Motor2CurrentLimit : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return 0;
        }

        public decimal Maximum(IDevice device)
        {
            return new decimal(1000);
        }
    }
}
