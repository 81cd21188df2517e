using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using NLog;

namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.HS.Variable
{
    /// <summary>
    /// This is a FenveZa Variable extension for the HS device drive analog reference range. As this depends on the control mode of the drive we cannot use the default min & max within dcvars-vmvars.def so need the extension.
    /// </summary>
    [DeviceVariableMetadataAttributes(
        name: "VM_ANALOG_REFERENCE",
        family: 3,
        products: new int[] { 0x301 })] // Commander HS30 PM (product 0x0301)
    public class AnalogueReference : IDeviceVariableExtension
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
            // Kept when either enable parameter or MinReferenceClamp cannot be read.
            decimal minimum = -1000m;
            IParameter negClampEnable = device?.Parameter("NegReferenceClampEnable");
            IParameter bipolarReferenceEnable = device?.Parameter("BipolarReferenceEnable");
            if (negClampEnable != null && bipolarReferenceEnable != null && negClampEnable.Value.StatusOk && bipolarReferenceEnable.Value.StatusOk)
            {
                // Unipolar with no negative clamp: the lower end follows MinReferenceClamp
                // directly.
                if (!negClampEnable.Value.AsBool && !bipolarReferenceEnable.Value.AsBool)
                {
                    IParameter refParam = device?.Parameter("MinReferenceClamp");
                    if (refParam != null && refParam.Value.StatusOk)
                    {
                        minimum = refParam.Value.AsDecimal;
                    }
                    else
                    {
                        Log.Warn("Parameter MinReferenceClamp does not exist, cannot evaluate VM_ANALOG_REFERENCE, using default range");
                    }
                }
                else if (negClampEnable.Value.AsBool && !bipolarReferenceEnable.Value.AsBool)
                {
                    // Negative clamp without bipolar reference: the reference cannot go below
                    // zero.
                    minimum = 0.0m;
                }
                else
                {
                    // Bipolar reference enabled, with or without the negative clamp: the range is
                    // symmetric, e.g. a maximum of 60 gives -60.
                    minimum = -Maximum(device);
                }
            }
            else
            {
                Log.Warn("Parameter NegReferenceClampEnable or BipolarReferenceEnable does not exist, cannot evaluate VM_ANALOG_REFERENCE, using default range");
            }
            minimum.Clamp(1000, -1000);
            return minimum;
        }

        /// <summary>
        /// Gets the maximum. This is an extension of the reference, so use that logic
        /// </summary>
        /// <param name="device">The device</param>
        /// <returns>The maximum value</returns>
        public decimal Maximum(IDevice device)
        {
            // Reference in this namespace gives 1000 unless NegReferenceClampEnable is set. A new
            // instance reads the device parameters again on each call.
            Reference justRef = new Reference();
            return justRef.Maximum(device);
        }

        #endregion IDeviceVariableExtension
    }
}
