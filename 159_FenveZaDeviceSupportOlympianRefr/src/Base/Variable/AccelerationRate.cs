using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using NLog;

namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Variable
{
    /// <summary>
    /// This is a FenveZa Variable extension for the Unidrive device drive ramp rate range.
    /// </summary>
    [DeviceVariableMetadataAttributes(
        name: "VM_ACCELERATION_RATE",
        family: 3)]
    public class AccelerationRate : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        #region IDeviceVariableExtension

        /// <summary>
        /// Gets the minimum.
        /// </summary>
        /// <param name="device">This argument is not required for this variable</param>
        /// <returns>The minimum value</returns>
        public decimal Minimum(IDevice device)
        {
            return 0m;
        }

        /// <summary>
        /// Gets the maximum.
        /// </summary>
        /// <param name="device">The device</param>
        /// <returns>The maximum value</returns>
        public decimal Maximum(IDevice device)
        {
            // Kept for any RampRateUnits value other than 1, and whenever a parameter cannot be
            // read.
            decimal maximum = 32000m;
            IParameter rampRateUnits = device?.Parameter("RampRateUnits");
            if (rampRateUnits != null && rampRateUnits.Value.StatusOk)
            {
                if (rampRateUnits.Value.AsInt == 1)
                {
                    IParameter refClamp = device?.Parameter("MaxReferenceClamp");
                    if (refClamp != null && refClamp.Value.StatusOk)
                    {
                        // Scales the limit by the maximum clamp over 100. For example, a clamp of
                        // 50 gives 32000 × 50 / 100 = 16000, and a clamp of 100 keeps 32000.
                        maximum = 32000m * refClamp.Value.AsDecimal / 100m;
                    }
                    else
                    {
                        Log.Warn("Parameter MaxReferenceClamp does not exist, cannot evaluate VM_ACCELERATION_RATE, using default range");
                    }
                }
            }
            else
            {
                Log.Warn("Parameter RampRateUnits does not exist, cannot evaluate VM_ACCELERATION_RATE, using default range");
            }
            maximum.Clamp(32000, 0m);
            return maximum;
        }

        #endregion IDeviceVariableExtension
    }
}
