using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Parameters;
using NLog;

namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Variable
{
    /// <summary>
    /// This is a FenveZa Variable extension for the Unidrive device drive output frequency range. As this range is not defined by default within the dcvars-vmvars.def we need this extension to not cause issues with tools using this range.
    /// </summary>
    [DeviceVariableMetadataAttributes(
        name: "VM_FREQUENCY",
        family: 3)]
    public class Frequency : IDeviceVariableExtension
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
            Reference justRef = new Reference();
            // Twice the maximum of Reference in this namespace, mirrored below zero; e.g. a
            // reference maximum of 500 gives -1000.
            decimal result = -(2m * justRef.Maximum(device));
            result.Clamp(0m, -1198);
            return result;
        }

        /// <summary>
        /// Gets the maximum.
        /// </summary>
        /// <param name="device">The device</param>
        /// <returns>The maximum value</returns>
        public decimal Maximum(IDevice device)
        {
            Reference justRef = new Reference();
            // e.g. a reference maximum of 500 gives 1000.
            decimal result = 2m * justRef.Maximum(device);
            result.Clamp(1198, 0m);
            return result;
        }

        #endregion IDeviceVariableExtension
    }
}
