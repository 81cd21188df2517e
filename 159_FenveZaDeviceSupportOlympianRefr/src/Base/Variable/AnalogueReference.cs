using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using NLog;

namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Variable
{
    /// <summary>
    /// This is a FenveZa Variable extension for the Unidrive device drive analog reference range. As this depends on the control mode of the drive and modes allowing ranges other than user units, we cannot use the default min & max within dcvars-vmvars.def so need the extension.
    /// </summary>
    [DeviceVariableMetadataAttributes(
        name: "VM_ANALOG_REFERENCE",
        family: 3)]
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
            // Kept when the enable parameters or MinReferenceClamp cannot be read; it is not
            // narrowed to -550 when ControlMode is above 6.
            decimal minimum = -599m;
            decimal maxLimit = 599;
            decimal minLimit = -599;

            IParameter controlModeParam = device?.Parameter("ControlMode");
            if (controlModeParam != null && controlModeParam.Value.StatusOk)
            {
                // ControlMode above 6 narrows the limits passed to Clamp from ±599 to ±550, the
                // same threshold MaximumClamp uses.
                if ((double)controlModeParam.Value > 6)
                {
                    maxLimit = 550;
                    minLimit = -550;
                }
            }
            else
            {
                Log.Warn("Parameter ControlMode does not exist, cannot VM_ANALOG_REFERENCE, using default range");
            }
            IParameter negClampEnable = device?.Parameter("NegReferenceClampEnable");
            IParameter bipolarReferenceEnable = device?.Parameter("BipolarReferenceEnable");
            if (negClampEnable != null && bipolarReferenceEnable != null && negClampEnable.Value.StatusOk && bipolarReferenceEnable.Value.StatusOk)
            {
                // Three cases. With neither enabled the minimum follows MinReferenceClamp; with
                // the negative clamp only it is 0; with the bipolar reference enabled it is the
                // negated maximum.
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
                    minimum = 0.0m;
                }
                else
                {
                    minimum = -Maximum(device);
                }
            }
            else
            {
                Log.Warn("Parameter NegReferenceClampEnable or BipolarReferenceEnable does not exist, cannot evaluate VM_ANALOG_REFERENCE, using default range");
            }
            minimum.Clamp(maxLimit, minLimit);
            return minimum;
        }

        /// <summary>
        /// Gets the maximum. This is an extension of the reference, so use that logic
        /// </summary>
        /// <param name="device">The device</param>
        /// <returns>The maximum value</returns>
        public decimal Maximum(IDevice device)
        {
            // The maximum comes from Reference in this namespace and does not apply the
            // ControlMode limits used in Minimum.
            Reference justRef = new Reference();
            return justRef.Maximum(device);
        }

        #endregion IDeviceVariableExtension
    }
}
