using FenveZa.Common;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.DeviceSupport.Options.Plugins.Varan.Method
{
    /// <summary>
    ///  This <see cref="IDeviceMethodExtension"/> provides reset for a VARAN multi-axis module.
    /// </summary>
    [DeviceMethodMetadataAttributes("Reset", 400, 65974)]
    public class Reset : IDeviceMethodExtension
    {
        /// <summary>
        /// Provides an implementatin of the Reset method for a VARAN multi-axis module.  This sets the ModuleReset
        /// parameter in the management menu to 1.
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
            // Without an ICommsValueProvider, including a null provider, nothing is written and
            // false is returned.
            if (device.ValueProvider is ICommsValueProvider)
            {
                IMenu mgmtMenu = null;

                IDevice varanModule = device.Slot(1).Device;
                if (varanModule != null)
                {
                    foreach (IMenu menu in varanModule.Menus)
                    {
                        // Takes the first management menu of the slot-1 device whose SlotNumber
                        // matches this device's slot. Menus for other slots are skipped.
                        if ((menu.Type == MenuSubType.ManagementMenu) && (menu.SlotNumber == device.SlotNumber))
                        {
                            mgmtMenu = menu;
                            break;
                        }
                    }
                }

                if (mgmtMenu != null)
                {
                    // Change the ModuleReset parameter to the value 1, this will cause a reset
                    IParameter resetParameter = mgmtMenu.Parameter("ModuleReset");
                    // True means only that writing 1 returned SetValid. Unlike Default, this
                    // method does not call device.Reset().
                    if ((resetParameter != null) && (resetParameter.SetValue((PValue)1) == ValueStatus.SetValid))
                    {
                        result = true;
                    }
                }
            }
            return result;
        }
    }
}
