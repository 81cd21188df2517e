using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using NLog;

namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Variable
{
    /// <summary>
    /// This is a FenveZa Variable extension for the Unidrive device maximum reference clamp range. As this range is dependent on the control mode, we cannot use the default min & max range within the dcvars-vmvars.def, so use the extension.
    /// </summary>
    [DeviceVariableMetadataAttributes(
        name: "VM_MAXIMUM_CLAMP",
        family: 3)]
    public class MaximumClamp : IDeviceVariableExtension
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
            // Kept when ControlMode cannot be read or is 6 or below.
            decimal maximum = 599m;

            IParameter controlModeParam = device?.Parameter("ControlMode");
            if (controlModeParam != null && controlModeParam.Value.StatusOk)
            {
                // ControlMode above 6 lowers the limit to 550, the same threshold that narrows
                // AnalogueReference to ±550.
                if ((double)controlModeParam.Value > 6)
                {
                    maximum = 550m;
                }
            }
            else
            {
                Log.Warn("Parameter ControlMode does not exist, cannot VM_MAXIMUM_CLAMP, using default range");
            }
            return maximum;
        }

        #endregion IDeviceVariableExtension
    }
}
