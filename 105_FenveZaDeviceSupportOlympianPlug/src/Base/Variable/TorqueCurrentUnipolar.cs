/*
 * Gives the unipolar torque current a range from zero up to TorqueCurrent's maximum, including its
 * motor selection and clamping.
 */
using FenveZa.Devices;
using NLog;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Variable
{
    /// =============================================================================
    /// Torque current unipolar Variable plugin
    /// =============================================================================
    /// <summary>
    /// Implementing a plugin called "Base.Variable.TorqueCurrentUnipolar"
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_TORQUE_CURRENT_UNIPOLAR", 1)]
    public class TorqueCurrentUnipolar : IDeviceVariableExtension
    {
        private static readonly Logger
            Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            return decimal.Zero;
        }

        public decimal Maximum(IDevice device)
        {
            var torqueCurrent = new TorqueCurrent();
            // The upper bound follows TorqueCurrent.Maximum, so any change there also moves this
            // range.
            return torqueCurrent.Maximum(device);
        }
    }
}
