using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using NLog;

namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.HS.Variable
{
    /// <summary>
    /// This is a FenveZa Variable extension for the HS device drive motor 1 minimum output constraint range. As this depends on the control mode of the drive we cannot use the default min & max within dcvars-vmvars.def so need the extension.
    /// </summary>
    [DeviceVariableMetadataAttributes(
        name: "VM_MOTOR_1_MINIMUM_CLAMP",
        family: 3,
        products: new int[] { 0x301 })] // Commander HS30 PM (product 0x0301)
    public class Motor1MinimumClamp : IDeviceVariableExtension
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        #region IDeviceVariableExtension

        /// <summary>
        /// Gets the minimum.
        /// </summary>
        /// <param name="device">The device</param>
        /// <returns>The minimum value</returns>
        public decimal Minimum(IDevice device)
        {
            // Stays zero when the negative clamp is off or NegReferenceClampEnable cannot be read.
            decimal minimum = 0m;
            IParameter negClampEnable = device?.Parameter("NegReferenceClampEnable");
            if (negClampEnable != null && negClampEnable.Value.StatusOk)
            {
                if (negClampEnable.Value.AsBool)
                {
                    MaximumClamp maxClamp = new MaximumClamp();
                    // With the negative clamp enabled, the minimum is the negated fixed
                    // MaximumClamp maximum, which is -1000.
                    minimum = -maxClamp.Maximum(device);
                }
            }
            else
            {
                Log.Warn("Parameter NegReferenceClampEnable does not exist, cannot evaluate VM_MOTOR_1_MINIMUM_CLAMP, using default range");
            }
            minimum.Clamp(0m, -1000);
            return minimum;
        }

        /// <summary>
        /// Gets the maximum.
        /// </summary>
        /// <param name="device">The device</param>
        /// <returns>The maximum value</returns>
        public decimal Maximum(IDevice device)
        {
            // Kept when either enable parameter or MaxReferenceClamp cannot be read.
            decimal maximum = 1000m;
            IParameter negClampEnable = device?.Parameter("NegReferenceClampEnable");
            IParameter bipolarReferenceEnable = device?.Parameter("BipolarReferenceEnable");
            if (negClampEnable != null && bipolarReferenceEnable != null && negClampEnable.Value.StatusOk && bipolarReferenceEnable.Value.StatusOk)
            {
                // Only the unipolar case without the negative clamp lets the upper bound follow
                // MaxReferenceClamp.
                if (!negClampEnable.Value.AsBool && !bipolarReferenceEnable.Value.AsBool)
                {
                    IParameter refParam = device?.Parameter("MaxReferenceClamp");
                    if (refParam != null && refParam.Value.StatusOk)
                    {
                        maximum = refParam.Value.AsDecimal;
                    }
                    else
                    {
                        Log.Warn("Parameter MaxReferenceClamp does not exist, cannot evaluate VM_MOTOR_1_MINIMUM_CLAMP, using default range");
                    }
                }
                else
                {
                    // With the negative clamp or the bipolar reference enabled, the minimum clamp
                    // may not be positive.
                    maximum = 0.0m;
                }
            }
            else
            {
                    Log.Warn("Parameter NegReferenceClampEnable or BipolarReferenceEnable does not exist, cannot evaluate VM_MOTOR_1_MINIMUM_CLAMP, using default range");
            }
            maximum.Clamp(1000, 0m);
            return maximum;
        }

        #endregion IDeviceVariableExtension
    }
}
