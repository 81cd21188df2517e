using FenveZa.Common;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.DeviceSupport.Options.Plugins.Profibus.Method
{
    /// <summary>
    /// This <see cref="IDeviceMethodExtension"/> provides the default method for a Profibus Module.
    /// The expectation is that this method resets the important parameters back to their default values.
    /// </summary>
    [DeviceMethodMetadataAttributes("Default", 400, 65979)]
    public class Default : IDeviceMethodExtension
    {
        /// <summary>
        /// Provides an implementation of the Default method for a Profibus Module.  This sets the ModuleDefault
        /// parameter to 1
        /// </summary>
        /// <param name="device">The <see cref="IDevice"/> on which this extension operates</param>
        /// <param name="arg1">Unused input argument</param>
        /// <param name="arg2">Unused input argument</param>
        /// <returns>
        /// Returns true once successfully completed the request, otherwise false
        /// </returns>
        public object Method(IDevice device, object arg1, object arg2)
        {
            bool result = false;
            // The is-test is false for null, so only a device with an ICommsValueProvider reaches
            // the write. Any other device returns false.
            if ((device.ValueProvider != null) && (device.ValueProvider is ICommsValueProvider))
            {
                IMenu mgmtMenu = null;
                
                IDevice profibusModule = device.Slot(1).Device;
                if (profibusModule != null)
                {
                    foreach (IMenu menu in profibusModule.Menus)
                    {
                        // First management menu of the slot-1 device whose SlotNumber equals this
                        // device's slot.
                        if ((menu.Type == MenuSubType.ManagementMenu) && (menu.SlotNumber == device.SlotNumber))
                        {
                            mgmtMenu = menu;
                            break;
                        }
                    }
                }

                if (mgmtMenu != null)
                {
                    // Change the ModuleDefault parameter to the value 1, this will cause chage to default
                    IParameter resetParameter = mgmtMenu.Parameter("ModuleDefault");
                    // Reset() is reached only after a SetValid write of ModuleDefault. The
                    // returned value is Reset()'s own result.
                    if ((resetParameter != null) && (resetParameter.SetValue((PValue)1) == ValueStatus.SetValid))
                    {
                        result = device.Reset();
                    }
                }
            }

            return result;
        }
    }
}
