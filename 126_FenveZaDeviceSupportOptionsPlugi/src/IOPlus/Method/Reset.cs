/*
 * Resets an option by writing 1 to its ModuleReset parameter, returning true as a boxed bool only
 * when the write reports ValueOk. It requires a communications provider and locates the option's
 * menu on the slot 1 device by menu type and slot number. It never calls device.Reset, so the
 * write itself is the reset.
 */
using System;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Slots;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
namespace FenveZa.DeviceSupport.Options.Plugins.IOPlus.Method
{
    [DeviceMethodMetadataAttributes("Reset", 200, 65745, 65748)]
    public class Reset : IDeviceMethodExtension
    {
        /// <summary>
        /// Resets a IO Plus option
        /// </summary>
        public object Method(IDevice device, object arg1, object arg2)
        {
            bool ret = false;

            // A null provider fails the is test, so no separate null check is needed here.
            if (device.ValueProvider is ICommsValueProvider)
            {
                IMenu mmmenu = null;
                IDevice slotDevice = device.Slot(1).Device;
                if (slotDevice != null)
                {
                    foreach (IMenu menu in slotDevice.Menus)
                    {
                        // The first MMP menu for this option's slot is taken; with none, false is
                        // returned.
                        if (menu.Type == MenuSubType.MMP && menu.SlotNumber == device.SlotNumber)
                        {
                            mmmenu = menu;
                            break;
                        }
                    }
                }


                if (mmmenu != null)
                {
                    IParameter param = mmmenu.Parameter("ModuleReset");
                    if (param != null)
                    {
                        ValueStatus valStatus = param.SetValue(1);
                        // Any status other than ValueOk leaves the result false.
                        if (valStatus == ValueStatus.ValueOk)
                            ret = true;
                    }
                }
            }

            return ret;
        }
    }
}
