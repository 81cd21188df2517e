using FenveZa.Devices;
using FenveZa.DatabaseClient;
using FenveZa.Database.HeliumPlugins;
using FenveZa.Parameters;


namespace FenveZa.Database.HeliumPlugins.Method
{
    /// <summary>
    /// Generates the method UnitConversion.
    /// </summary>
    [DeviceMethodMetadataAttributes("UnitConversion")]
    public class UnitConversion : IDeviceMethodExtension
    {
        #region IDeviceMethodExtension Members

        /// <summary>
        /// Perform method operation.
        /// </summary>
        /// <param name="device">Device to perform the operation on.</param>
        /// <param name="arg1">Method dependent argument 1.</param>
        /// <param name="arg2">Method dependent argument 2.</param>
        /// <returns>
        /// Operation response.
        /// </returns>
        public object Method(FenveZa.Devices.IDevice device, object arg1, object arg2)
        {
            // Always reports no unit.
            return HeliumUnits.Blank;
        }

        #endregion
    }
}
