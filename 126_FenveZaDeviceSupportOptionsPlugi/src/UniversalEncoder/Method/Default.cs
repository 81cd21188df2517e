using FenveZa.Common;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.DeviceSupport.Options.Plugins.UniversalEncoder.Method
{
    /// <summary>
    /// This <see cref="IDeviceMethodExtension"/> provides the default method for a Universal Encoder Module.
    /// The expectation is that this method resets the important parameters back to their default values.
    /// </summary>
    [DeviceMethodMetadataAttributes("Default", 100, 65642)]
    public class Default : IDeviceMethodExtension
    {
        /// <summary>
        /// Provides an implementation of the Default method for a Universal Encoder Module.  This sets the ModuleDefault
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
            // A null provider fails the is-test as well, so only a device with an
            // ICommsValueProvider gets past this point. Otherwise false is returned.
            if ((device.ValueProvider != null) && (device.ValueProvider is ICommsValueProvider))
            {
                IMenu mgmtMenu = null;

                IDevice encModule = device.Slot(1).Device;
                if (encModule != null)
                {
                    foreach (IMenu menu in encModule.Menus)
                    {
                        // First management menu of the slot-1 device whose SlotNumber matches this
                        // device. Later matches are ignored.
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
                    // The device is reset only once the ModuleDefault write returns SetValid. The
                    // returned value is Reset()'s own result, so true needs both steps to succeed.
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
