using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;

namespace FenveZa.DeviceSupport.Helium.Plugins.Base.Property
{
    [DevicePropertyMetadataAttributes("Model", 2)]
    public class Model : IDevicePropertyExtension
    {
        /// <summary>
        /// Obtain the current model value; not provided by this plugin.
        /// </summary>
        /// <param name="device"> The current device.</param>
        /// <returns> Returns null.</returns>
        public object GetProperty(IDevice device)
        {
            // Null means this plugin supplies no model value.
            return null;
        }

        /// <summary>
        /// This setProperty is called after the model property has been changed.
        /// It is used to set the correct voltage property (if the value matches).
        /// If it does not match, the voltage property is left unchanged.
        /// </summary>
        /// <param name="device">The current device.</param>
        /// <param name="arg1">An IEnum model value.</param>
        /// <param name="arg2">Not used.</param>
        /// <param name="arg3">Not used.</param>
        /// <returns>Returns TRUE if arg1 is an IEnum model value, FALSE otherwise.</returns>
        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            bool returnValue = false;

            // Anything other than an IEnum returns false and changes neither Voltage nor Model.
            // The device must implement IDevicePluginSupport for the model lookup.
            if (arg1 is IEnum)
            {
                // Models and voltage are handled by the plugin only, there is no information in the DCL for this.
                IConstantValueProperty newVoltageRatingEnum = (device as IDevicePluginSupport).GetModel(((IEnum)arg1).Value).Property("VoltageRating") as IConstantValueProperty;
                // Voltage is set before Model. A rating with no matching entry in the Voltage list
                // leaves Voltage unchanged.
                IProperty voltageProperty = device.Property("Voltage");

                // If the property is valid, loop through the list of enumeration values to find the matching value and set this as the new Voltage property.
                if (voltageProperty != null && newVoltageRatingEnum != null)
                {
                    // Each entry's value goes through decimal and PValue before comparison with
                    // the VoltageRating constant; the first equal entry wins.
                    foreach (IEnum enumValue in ((IListProperty)voltageProperty).List)
                    {
                        // An enum value can be a decimal value so we need to take this into account.
                        if ((PValue)enumValue.Value == newVoltageRatingEnum.Value)
                        {
                            ((IListProperty)voltageProperty).Value = enumValue;
                            break;
                        }
                    }
                }

                // Set new model.
                voltageProperty = device.Property("Model");

                // The variable now holds the Model property. Model is written even when no voltage
                // entry matched or Voltage is absent.
                if (voltageProperty != null)
                {
                    ((IListProperty)voltageProperty).Value = (IEnum)arg1;
                }

                // True whenever arg1 is an IEnum, whether or not either property existed.
                returnValue = true;
            }

            return returnValue;
        }
    }
}
