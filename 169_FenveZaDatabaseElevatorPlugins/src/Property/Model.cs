/*
 * Setting the model also selects the matching supply voltage. The model definition's VoltageRating
 * is matched against the entries of the Voltage list property, and then the Model list property is
 * set to the chosen enum. GetProperty returns null.
 */
using FenveZa.Devices;
using FenveZa.Properties;
using FenveZa.DatabaseClient;
using FenveZa.Parameters;

namespace FenveZa.Database.ElevatorPlugins.Property
{
    /// <summary>
    /// Plug-In Number 000.032
    /// </summary>
    [DevicePropertyMetadataAttributes("Model")]
    public class Model : IDevicePropertyExtension
    {
        public object GetProperty(IDevice device)
        {
            return null;
        }

        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            bool success = false;

            if (arg1 is IEnum)
            {
                IEnum modelEnum = arg1 as IEnum;

                // GetModel looks up the definition by the enum's Value; property is null when that
                // definition has no VoltageRating constant, which skips the voltage step.
                IConstantValueProperty property = ((Device)device).GetModel(modelEnum.Value).Property("VoltageRating") as IConstantValueProperty;

                // get parameter
                IProperty voltageProperty = device.Property("Voltage");

                if (voltageProperty != null && property != null)
                {
                    // compare voltage rating with list
                    foreach (IEnum voltage in ((IListProperty)voltageProperty).List)
                    {
                        if ((Parameters.Values.PValue)voltage.Value == property.Value)
                        {
                            // set appropriate voltage list value
                            ((IListProperty)voltageProperty).Value = voltage;
                            // The first entry whose value equals the rating wins; if none is
                            // equal, Voltage is left as it was.
                            break;
                        }
                    }
                }

                // get parameter
                voltageProperty = device.Property("Model");

                if (voltageProperty != null)
                {
                    // select the enum from list that corresponds to model selected
                    ((IListProperty)voltageProperty).Value = modelEnum;
                }

                // True whenever arg1 is an IEnum, even if no voltage matched or the Model property
                // is absent.
                success = true;
            }

            return success;
        }
    }
}
