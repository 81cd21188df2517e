using System;
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using NLog;


namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.HS.Variable
{
    /// <summary>
    /// This is a FenveZa Variable extension for the HS device drive reference range. As this depends on the 
    /// control mode of the drive we cannot use the default min & max within dcvars-vmvars.def so need the extension.
    /// </summary>
    [DeviceVariableMetadataAttributes(
        name: "VM_REFERENCE",
        family: 3,
        products: new int[] { 0x301 })] // Commander HS30 PM (product 0x0301)
    public class Reference : IDeviceVariableExtension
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
            // Symmetric range; each call reads the device parameters again through Maximum.
            return -Maximum(device);
        }

        /// <summary>
        /// Gets the maximum.
        /// </summary>
        /// <param name="device">The device</param>
        /// <returns>The maximum value</returns>
        public decimal Maximum(IDevice device)
        {
            // Kept when the negative clamp is disabled or any needed parameter cannot be read.
            decimal maximum = 1000m;
            IParameter negReferenceClampEnable = device?.Parameter("NegReferenceClampEnable");
            if (negReferenceClampEnable != null && negReferenceClampEnable.Value.StatusOk)
            {
                if (negReferenceClampEnable.Value.AsBool)
                {
                    IParameter maxRefClamp = device?.Parameter("MaxReferenceClamp");
                    IParameter minRefClamp = device?.Parameter("MinReferenceClamp");
                    if (maxRefClamp != null && minRefClamp != null && maxRefClamp.Value.StatusOk && minRefClamp.Value.StatusOk)
                    {
                        // The larger magnitude of the two clamps wins. For example,
                        // MaxReferenceClamp 40 and MinReferenceClamp -60 give 60, so -60 stays
                        // inside the range.
                        if (maxRefClamp.Value.AsDecimal >= Math.Abs(minRefClamp.Value.AsDecimal))
                        {
                            maximum = maxRefClamp.Value.AsDecimal;
                        }
                        else
                        {
                            maximum = Math.Abs(minRefClamp.Value.AsDecimal);
                        }
                    }
                    else
                    {
                        Log.Warn("Parameters MaxReferenceClamp or MinReferenceClamp do not exist, cannot evaluate VM_REFERENCE, using default range");
                    }
                }
            }
            else
            {
                Log.Warn("Parameter NegReferenceClampEnable does not exist, cannot evaluate VM_REFERENCE, using default range");
            }
            maximum.Clamp(1000, 0m);
            return maximum;
        }

        #endregion IDeviceVariableExtension
    }
}
