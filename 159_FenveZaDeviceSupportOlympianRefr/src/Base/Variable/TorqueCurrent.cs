/*
 * Makes the torque current variable symmetric around zero, reusing the maximum computed by
 * Motor1CurrentLimit. Any change to that calculation therefore moves both ends of this range.
 */
namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Variable
{
    using FenveZa.Devices;

    using NLog;

    [DeviceVariableMetadataAttributes("VM_TORQUE_CURRENT", 3)]
    public class TorqueCurrent : IDeviceVariableExtension
    {
        public decimal Minimum(IDevice device)
        {
            return -this.Maximum(device);
        }

        public decimal Maximum(IDevice device)
        {
            Motor1CurrentLimit motor1CurrentLimit = new Motor1CurrentLimit();

            return motor1CurrentLimit.Maximum(device);
        }

        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
    }
}
