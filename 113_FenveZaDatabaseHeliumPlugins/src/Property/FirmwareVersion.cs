using FenveZa.Devices;
using FenveZa.Properties;
using FenveZa.Parameters;
using FenveZa.DatabaseClient;
using FenveZa.Database.HeliumPlugins;


namespace FenveZa.Database.HeliumPlugins.Property
{
    /// <summary>
    /// Generates the property FirmwareVersion.
    /// </summary>
    [DevicePropertyMetadataAttributes("FirmwareVersion")]
    public class FirmwareVersion : IDevicePropertyExtension
    {
        #region IPropertyExtension Members

        /// <summary>
        /// Gets the property.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public object GetProperty(IDevice device)
        {
            int firmwareVersion = 0;

            ParameterBase wwxxParam = device.Parameter("UserVersionWwXx") as ParameterBase;
            ParameterBase yyzzParam = device.Parameter("UserVersionYyZz") as ParameterBase;

            if (wwxxParam != null && yyzzParam != null)
            {
                // The version is ww.xx * 10000 + yy.zz as fixed-point values. If either parameter
                // is missing, the result is 0.
                firmwareVersion = (int)((wwxxParam.GetValue(true).FixedPointValue * 10000) + yyzzParam.GetValue(true).FixedPointValue);
            }            

            return firmwareVersion;
        }

        /// <summary>
        /// Sets the property.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="arg1">The arg1.</param>
        /// <param name="arg2">The arg2.</param>
        /// <param name="arg3">The arg3.</param>
        /// <returns></returns>
        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            // This property is read-only, so a set always fails.
            return false;
        }
        #endregion
    }
}
