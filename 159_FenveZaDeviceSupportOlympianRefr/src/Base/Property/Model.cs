/*
 * Handles writes of the device model. Given an enum model code, it looks up that model's
 * VoltageRating, selects the matching entry of the Voltage list property, and then stores the code
 * in the Model property. Reading is not supported and returns null.
 */
namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Property
{
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Properties;

    [DevicePropertyMetadataAttributes("Model", 3)]
    public class Model : IDevicePropertyExtension
    {
        public object GetProperty(IDevice device)
        {
            return null;
        }

        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            var returnValue = false;
            // Any arg1 that is not an IEnum changes nothing and returns false. The device must
            // implement IDevicePluginSupport, because the lookup below casts to it.
            if (arg1 is IEnum)
            {
                var model = arg1 as IEnum;

                // Get the voltage of the product code
                var voltageRating = ((IDevicePluginSupport)device).GetModel(model.Value).Property("VoltageRating") as IConstantValueProperty;

                var propVoltage = (IListProperty)device.Property("Voltage");
                // If the model has no constant VoltageRating, or no list entry has an equal Value,
                // Voltage keeps its current entry. Otherwise the first match is chosen.
                if (propVoltage != null && voltageRating != null)
                {
                    foreach (IEnum voltage in propVoltage.List)
                    {
                        if (voltage.Value == voltageRating.Value)
                        {
                            propVoltage.Value = voltage;
                            break;
                        }
                    }
                }

                // Update the model property
                var propModel = (IListProperty)device.Property("Model");
                if (propModel != null)
                {
                    propModel.Value = model;
                }

                returnValue = true;
            }

            return returnValue;
        }
    }
}
