/*
 * Gives the supply loss level a range. The minimum comes from the model's voltage rating, and the
 * maximum is DcVoltageSet's maximum passed through MathsExtensions.Clamp with bounds 1150 and
 * zero.
 */
using FenveZa.Devices;
using FenveZa.Extensions;
using NLog;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Variable
{
    /// =============================================================================
    /// Supply loss level Variable plugin
    /// =============================================================================
    /// <summary>
    /// Implementing a plugin called "Base.Variable.SupplyLossLevel"
    /// </summary>
    [DeviceVariableMetadataAttributes("VM_SUPPLY_LOSS_LEVEL", 1)]
    public class SupplyLossLevel : IDeviceVariableExtension
    {
        private static readonly Logger
            Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            // 540 is returned for any voltage not listed below.
            var minVoltageValue = new decimal(540);

            var voltage = device.Model.Voltage;

            // Voltage is as per documentation

            switch (voltage)
            {
                // 110 and 200 share a minimum of 205, and 575 and 690 share 540.
                case 110:
                case 200:
                    minVoltageValue = new decimal(205);
                    break;
                case 400:
                    minVoltageValue = new decimal(410);
                    break;
                case 575:
                    minVoltageValue = new decimal(540);
                    break;
                case 690:
                    minVoltageValue = new decimal(540);
                    break;
                default:
                    // An unlisted voltage is logged and keeps the default of 540.
                    Log.Warn(
                        $"Voltage {device.Model.Voltage} not expected, cannot evaluate VM_SUPPLY_LOSS_LEVEL, using default range");
                    
                    break;
            }

            return minVoltageValue;
        }

        public decimal Maximum(IDevice device)
        {
            var maxVoltageValue = new decimal(1150);

            var dcVoltageSet = new DcVoltageSet();
            maxVoltageValue = dcVoltageSet.Maximum(device);

            // This clamp applies to whatever DcVoltageSet returns.
            MathsExtensions.Clamp(ref maxVoltageValue, new decimal(1150), decimal.Zero);
            return maxVoltageValue;
        }
    }
}
