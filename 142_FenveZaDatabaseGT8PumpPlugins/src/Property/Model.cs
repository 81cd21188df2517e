using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;

namespace FenveZa.Database.GT8PumpPlugins.Property
{
    /// <summary>
    /// Handles writes to the Model property by setting the voltage to the rating of the new model,
    /// then storing the model.
    /// </summary>
    [DevicePropertyMetadataAttributes("Model")]
    public class Model : IDevicePropertyExtension
    {
        #region IDevicePropertyExtension Members

        /// <summary>
        /// To be used by the extentions to determine their behaviour, when the property is being utilised.
        /// </summary>
        /// <param name="device">The <see cref="IDevice"/> that implements the property.</param>
        /// <returns> null</returns>
        public object GetProperty(IDevice device)
        {
            // Do nothing because GT8Pump.xml defines Model as a ConstantValueProperty ("Model").
            return null;
        }

        /// <summary>
        /// To be used by the extentions to determine their behaviour, when the property is being utilised.
        /// </summary>
        /// <param name="device">The <see cref="IDevice"/> that implements the property.</param>
        /// <param name="arg1">The new value of the property.</param>
        /// <param name="arg2">The old value of the property.</param>
        /// <param name="arg3">The scope of change: only this drive, all drives or all but destinations </param>
        /// <returns> If the extension is successful in changing the property then the return is true.</returns>
        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            bool changedModel = false;

            // Only the new value is used. arg2 and arg3 are ignored.
            if (arg1 is IEnum)
            {
                IEnum newModel = arg1 as IEnum;

                // Cast device as database Device to declare GetModel()
                Device DatabaseDevice = (Device)device;

                // Cast Model as constant value property to avoid new class def
                IConstantValueProperty VoltageRating = DatabaseDevice.GetModel(newModel.Value).Property("VoltageRating") as IConstantValueProperty;

                // Set device voltage automatically in max rating for new Model
                IProperty Voltage = device.Property("Voltage");
                // If either the voltage list or the rating is missing, the voltage is left as it
                // was and the model is still set.
                if (Voltage != null && VoltageRating != null)
                {
                    // Search for corresponding max voltage
                    foreach (IEnum Volts in ((IListProperty)Voltage).List)
                    {
                        // Takes the first list entry whose value equals the rating. If none
                        // matches, the voltage is unchanged.
                        if ((PValue)Volts.Value == VoltageRating.Value)
                        {
                            ((IListProperty)Voltage).Value = Volts;
                            // Break from loop when found
                            break;
                        }
                    }
                }

                // Set model in GT8Pump.xml
                IProperty deviceModel = device.Property("Model");
                if (deviceModel != null)
                {
                    ((IListProperty)deviceModel).Value = newModel;
                }

                // Reported as changed whenever the argument is an IEnum, even if neither property
                // exists.
                changedModel = true;
            }

            return changedModel;
        }

        #endregion
    }
}
