using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Menus;
using FenveZa.DatabaseClient;
using FenveZa.Database.HeliumPlugins;

namespace FenveZa.Database.HeliumPlugins.Method
{
    /// <summary>
    /// Generates the method Save.
    /// </summary>
    [DeviceMethodMetadataAttributes("Save")]
    public class Save : IDeviceMethodExtension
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
            bool response = false;

            // The drive is reset only if the save command is accepted.
            if (device.ValueProvider != null && device.ValueProvider is 
                Parameters.Values.ICommsValueProvider &&
                device.Menu(4).Parameter("SaveParameters").SetValue(1) == ValueStatus.ValueOk)
            {
                response = device.Reset();
            }

            return response;
        }

        #endregion
    }
}
