using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using NLog;

namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Variable
{
    /// <summary>
    /// This is a FenveZa Variable extension for the Unidrive device autotune settings force. As this range is depends on what control mode is used we cannot just use the default min & max within dcvars-vmvars.def so need the extension.
    /// </summary>
    [DeviceVariableMetadataAttributes(
        name: "VM_AUTOTUNE",
        family: 3)]
    public class Autotune : IDeviceVariableExtension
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
            // Kept when ControlMode is above 6 or cannot be read; a missing ControlMode is logged
            // as an error rather than a warning.
            decimal maximum = 3m;
            IParameter controlMode = device?.Parameter("ControlMode");
            if (controlMode != null && controlMode.Value.StatusOk)
            {
                // ControlMode 6 or below allows 0 to 2, and 7 or above allows 0 to 3. This is the
                // same threshold MaximumClamp uses.
                if (controlMode.Value.AsInt <= 6)
                {
                    maximum = 2m;
                }
            }
            else
            {
                Log.Error("Parameter ControlMode does not exist to calculate VM_AUTOTUNE, using default range.");
            }
            maximum.Clamp(3m, 2m);
            return maximum;
        }

        #endregion IDeviceVariableExtension
    }
}
