/*
 * Sets the drive model and aligns its voltage. The chosen model's "VoltageRating" constant selects
 * the matching entry in the device's "Voltage" list property. The model enum itself is then stored
 * in the "Model" list property. Reading the property always returns null.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Property
{
    /// =============================================================================
    /// Property plugin
    /// =============================================================================
    /// <summary>
    /// Plugin <c>Base.Property.Model</c>
    /// </summary>
    [DevicePropertyMetadataAttributes("Model", 1)]
    public class Model : IDevicePropertyExtension
    {
        /// <summary>
        /// Property
        /// </summary>
        public object GetProperty(IDevice device)
        {
            return null;
        }

        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            var status = false;
            if (arg1 is IEnum)
            {
                // The enum value is cast to ulong and then to long before it is used as the key
                // for GetModel.
                var modelListArg = arg1 as IEnum;

                // Get voltage and set that as well
                var deviceModelProperty =
                    (device as IDevicePluginSupport).GetModel((long) (ulong) modelListArg.Value).Property("VoltageRating");
                // If "VoltageRating" is not a constant-value property, this is null and the
                // voltage step is skipped.
                var voltageRatingProperty = deviceModelProperty as IConstantValueProperty;

                var devicePropertyVoltage = device.Property("Voltage");
                if (devicePropertyVoltage != null && voltageRatingProperty != null)
                {
                    foreach (IEnum t in ((IListProperty) devicePropertyVoltage).List)
                    {
                        // The first list entry whose value equals the rating is chosen. If no
                        // entry matches, "Voltage" keeps its current value.
                        if (t.Value == voltageRatingProperty.Value)
                        {
                            ((IListProperty) devicePropertyVoltage).Value = t;
                            break;
                        }
                    }
                }

                // The same variable is reused here to hold the "Model" property.
                devicePropertyVoltage = device.Property("Model");
                if (devicePropertyVoltage != null)
                {
                    ((IListProperty) devicePropertyVoltage).Value = modelListArg;
                }

                // True is returned for any IEnum argument, even when neither property exists.
                status = true;
            }
            return status;
        }
    }
}
