using FenveZa.Connection;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Menus;
using FenveZa.DatabaseClient;
using FenveZa.Database.HeliumPlugins;


namespace FenveZa.Database.HeliumPlugins.Method
{
    /// <summary>
    /// Generates the method Reset.
    /// </summary>
    [DeviceMethodMetadataAttributes("Reset")]
    public class Reset : IDeviceMethodExtension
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

            if (device.ValueProvider != null)
            {
                if (device.ValueProvider is ICommsOperationsProvider)
                {
                    ICommsOperations ops = ((ICommsOperationsProvider)device.ValueProvider).Operations;
                    if (ops != null)
                    {
                        // A drive with an operations channel gets a soft reset and skips the
                        // ControlWord path.
                        return ops.Reset(ResetType.Soft);
                    }
                }

                if (device.ValueProvider is Parameters.Values.ICommsValueProvider)
                {
                    PValue value = device.Menu(4).Parameter("ControlWord").GetValue();
                    // Sets bit 13 (0x2000) and leaves the other ControlWord bits as they were.
                    value = (PValue)(value.AsInt | 0x2000);

                    //Reset the device by setting the Reset function in the ControlWord register.
                    if (device.Menu(4).Parameter("ControlWord").SetValue(value) == ValueStatus.ValueOk)
                    {
                        response = true;
                    }
                }
            }
            
            return response;
        }

        #endregion
    }
}
