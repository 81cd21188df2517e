namespace FenveZa.Database.LANTERIXPlugins.Property
{
    using FenveZa.DatabaseClient;
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using FenveZa.Properties;

    /// <summary>
    /// Device property extension for "Model": setting a model also moves the "Voltage" list to the
    /// entry matching that model's voltage rating.
    /// </summary>
    [DatabaseClient.DevicePropertyMetadataAttributes("Model")]
    public class Model : DatabaseClient.IDevicePropertyExtension
    {
        public object GetProperty(IDevice device)
        {
            return null;
        }

        /// <summary>
        /// Only arg1 is read. It must be an IEnum; anything else returns false and changes nothing.
        /// </summary>
        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            bool flag = false;
            if (arg1 is IEnum)
            {
                IEnum enum2 = arg1 as IEnum;
                IConstantValueProperty property = (device as Device).GetModel(enum2.Value).Property("VoltageRating") as IConstantValueProperty;
                IProperty property2 = device.Property("Voltage");
                // If either property is missing, the voltage is left alone but the model is still
                // set below.
                if ((property2 != null) && (property != null))
                {
                    foreach (IEnum enum3 in (property2 as IListProperty).List)
                    {
                        // The first list entry whose value equals the rating wins. If none
                        // matches, the voltage stays unchanged.
                        if (enum3.Value == property.Value)
                        {
                            (property2 as IListProperty).Value = enum3;
                            break;
                        }
                    }
                }
                property2 = device.Property("Model");
                if (property2 != null)
                {
                    (property2 as IListProperty).Value = enum2;
                }
                // Returns true once arg1 is an IEnum, even if neither property existed.
                flag = true;
            }
            return flag;
        }
    }
}
