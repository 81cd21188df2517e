using System.Collections.Generic;
using FenveZa.Devices;
using FenveZa.Properties;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.DatabaseClient;
using FenveZa.Database.HeliumPlugins;

namespace FenveZa.Database.HeliumPlugins.Property
{
    /// <summary>
    /// Generates the property Model.
    /// </summary>
    [DevicePropertyMetadataAttributes("Model")]
    public class Model : IDevicePropertyExtension
    {
        #region IPropertyExtension Members

        /// <summary>
        /// Gets the property.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public object GetProperty(IDevice device)
        {
            return null;
        }

        /// <summary>
        /// Sets the property.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="arg1">The arg1.</param>
        /// <param name="arg2">The arg2.</param>
        /// <param name="arg3">The arg3.</param>
        /// <returns></returns>
        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            bool propertyChanged = false;

            IEnum model = arg1 as IEnum;
            // A model argument that is not an IEnum is ignored and the method returns false.
            if (model != null)
            {
                // When the Model changes, update Voltage
                IConstantValueProperty modelRating = ((Device)device).GetModel(model.Value).Property("VoltageRating") as IConstantValueProperty;
                IProperty voltage = device.Property("Voltage");
                if (voltage != null && modelRating != null)
                {
                    // Selects the voltage list entry that matches the new model's rating. If no
                    // entry matches, the voltage is unchanged.
                    foreach (IEnum en in ((IListProperty)voltage).List)
                    {
                        if (en.Value == modelRating.Value)
                        {
                            ((IListProperty)voltage).Value = en;
                            break;
                        }
                    }
                }

                // Update the model value
                voltage = device.Property("Model");
                if (voltage != null)
                {
                    (voltage as IListProperty).Value = model;
                }

                propertyChanged = true;
            }

            return propertyChanged;
        }
        #endregion

    }
}
