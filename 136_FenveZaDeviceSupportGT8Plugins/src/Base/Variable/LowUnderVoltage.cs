/*
 * Bounds VM_LOW_UNDER_VOLTS between a fixed 24 and an upper bound. In OpenLoop, RfcA or RfcS mode,
 * the upper bound follows StandardUnderVoltage's minimum, divided by 1.1 when
 * BackUpSupplyModeEnable is set. Other modes, or a null mode, keep the 1150 default without
 * logging.
 */
using NLog;
using FenveZa.Devices;
using FenveZa.Extensions;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Variable
{
    [DeviceVariableMetadataAttributes("VM_LOW_UNDER_VOLTS", 0)]
    public class LowUnderVoltage : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public decimal Minimum(IDevice device)
        {
            decimal minimum = 24;
            return minimum;
        }

        public decimal Maximum(IDevice device)
        {
            decimal maximum = 1150;
            var modeParam = device?.Mode;
            if (modeParam != null && (modeParam.Value == GT8Mode.OpenLoop ||
                                      modeParam.Value == GT8Mode.RfcA ||
                                      modeParam.Value == GT8Mode.RfcS))
            {
                var param = device?.Parameter("BackUpSupplyModeEnable");
                if (param != null && param.Value.StatusOk)
                {
                    // Created on each call, and its Minimum is evaluated for the same device.
                    var extension = new StandardUnderVoltage();
                    if (param.Value.AsBool)
                    {
                        // Example: if StandardUnderVoltage returns 330, the maximum becomes 300.
                        maximum = extension.Minimum(device) / 1.1m;
                    }
                    else
                    {
                        maximum = extension.Minimum(device);
                    }
                    maximum.Clamp(1150, 24);
                }
                else
                {
                    // Logged only inside the three listed modes; other modes skip the lookup.
                    Log.Warn("Parameter BackUpSupplyModeEnable does not exist, cannot evaluate VM_LOW_UNDER_VOLTS, using default range");
                }
            }
            return maximum;
        }
    }
}
