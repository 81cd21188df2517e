/*
 * Handles the Model device property. Reading returns null. Setting a model first selects the
 * Voltage list entry whose value equals the model's VoltageRating constant, then stores the model
 * in the Model list.
 */
namespace FenveZa.Database.LANTERIXPlugins.Property
{
    using FenveZa.DatabaseClient;
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using FenveZa.Properties;

    [DatabaseClient.DevicePropertyMetadataAttributes("Model")]
    public class Model : DatabaseClient.IDevicePropertyExtension
    {
        public object GetProperty(IDevice device)
        {
            return null;
        }

        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            bool result = false;
            if (arg1 is IEnum)
            {
                IEnum model = arg1 as IEnum;
                // The rating comes from the model definition looked up by the enum's value, not
                // from the current device settings.
                IConstantValueProperty voltageRating = (device as Device).GetModel(model.Value).Property("VoltageRating") as IConstantValueProperty;
                IProperty listProperty = device.Property("Voltage");
                if ((listProperty != null) && (voltageRating != null))
                {
                    foreach (IEnum voltage in (listProperty as IListProperty).List)
                    {
                        // The first entry with an equal value wins; if none matches, Voltage keeps
                        // its current selection.
                        if (voltage.Value == voltageRating.Value)
                        {
                            (listProperty as IListProperty).Value = voltage;
                            break;
                        }
                    }
                }
                listProperty = device.Property("Model");
                if (listProperty != null)
                {
                    (listProperty as IListProperty).Value = model;
                }
                // True whenever arg1 is an IEnum, even if Voltage or Model is absent and nothing
                // was stored.
                result = true;
            }
            return result;
        }
    }
}
