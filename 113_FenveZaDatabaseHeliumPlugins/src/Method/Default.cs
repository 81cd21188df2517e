using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Menus;
using FenveZa.DatabaseClient;
using FenveZa.Database.HeliumPlugins;

namespace FenveZa.Database.HeliumPlugins.Method
{
    /// <summary>
    /// Generates the method Default.
    /// </summary>
    [DeviceMethodMetadataAttributes("Default")]
    public class Default : IDeviceMethodExtension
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
            bool restore = false;

            // Only a comms-backed device can be defaulted. In every other case the method returns
            // false.
            if (device != null && device.ValueProvider != null && device.ValueProvider is Parameters.Values.ICommsValueProvider)
            {
                long type;

                IEnum en = arg1 as IEnum;
                // Anything other than LoadUs, including a null argument, loads the standard
                // defaults.
                if (en != null && en.Value == HeliumControl.LoadUs)
                {
                    type = HeliumControl.LoadUs;
                }
                else
                {
                    type = HeliumControl.LoadStandard;
                }

                // The drive is reset only after the defaults command is accepted.
                IParameter param = device.Menu(4).Parameter("LoadDefaults");
                if (param.SetValue(type) == ValueStatus.ValueOk)
                {
                    restore = device.Reset();
                }
            }
            
            return restore;
        }

        #endregion
    }
}
