/*
 * Gives the unipolar torque current variable a range from 0 up to the TorqueCurrent maximum, which
 * itself comes from Motor1CurrentLimit, so only the positive half is allowed.
 */
namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Variable
{
    using FenveZa.Devices;

    using NLog;

    [DeviceVariableMetadataAttributes("VM_TORQUE_CURRENT_UNIPOLAR", 3)]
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
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
    }
}
