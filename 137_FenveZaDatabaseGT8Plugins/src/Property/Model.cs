using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;

namespace FenveZa.Database.GT8Plugins.Property
{
    /// <summary>
    /// Property extension for 'Model' device property - GetProperty, SetProperty.
    /// </summary>
    [DevicePropertyMetadataAttributes(PropertyNames.Model)]
    public class Model
        : IDevicePropertyExtension
    {
        /// <summary>
        /// Returns the device 'Model' property.
        /// </summary>
        public object GetProperty(IDevice device)
        {
            // Let device return the property in the original manner
            return null;
        }

        /// <summary>
        /// Sets the device 'Model' property.
        /// </summary>
        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            // Fails without changing anything unless arg1 is an IEnum.
            bool result = false;

            if (arg1 is IEnum)
            {
                IEnum model = arg1 as IEnum;

                // update the voltage property
                Device dev = device as Device;
                // Looks up the voltage rating the chosen model declares. The device is cast to
                // Device without a check.
                IConstantValueProperty vProp = dev.GetModel(model.Value).Property(PropertyNames.VoltageRating) as IConstantValueProperty;
                IProperty voltageProp = device.Property("Voltage");
                if (voltageProp != null && vProp != null)
                {
                    foreach (IEnum voltage in ((IListProperty)voltageProp).List)
                    {
                        // Selects the first voltage list entry whose numeric value equals the
                        // model's rating. If no entry matches, the voltage is left unchanged.
                        if ((PValue)voltage.Value == vProp.Value)
                        {
                            ((IListProperty)voltageProp).Value = voltage;
                            break;
                        }
                    }
                }

                // update the model property
                IProperty modelProp = device.Property(PropertyNames.Model);
                if (modelProp != null)
                {
                    ((IListProperty)modelProp).Value = model;
                }
                // Success is reported even if the Model or Voltage property is absent.
                result = true;
            }

            return result;
        }
    }
}
