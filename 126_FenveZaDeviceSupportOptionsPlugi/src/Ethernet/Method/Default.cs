/*
 * Restores module defaults on an option reached through a communications provider, then resets the
 * device and returns the result as a boxed bool. The option's menu is found on the slot 1 device,
 * 1 is written to ModuleDefault, and Reset follows only an accepted write.
 */
using System;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Slots;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
namespace FenveZa.DeviceSupport.Options.Plugins.Ethernet.Method
{
    [DeviceMethodMetadataAttributes("Default", 400, 65966, 65973, 65969)]
    public class Default : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            bool ret = false;

            if (device.ValueProvider != null && device.ValueProvider is ICommsValueProvider)
            {
                IMenu mmmenu = null;
                IDevice slotDevice = device.Slot(1).Device;
                if (slotDevice != null)
                {
                    foreach (IMenu menu in slotDevice.Menus)
                    {
                        // The search stops at the first MMP menu for this option's slot; with no
                        // slot 1 device or no match, false is returned.
                        if (menu.Type == MenuSubType.MMP && menu.SlotNumber == device.SlotNumber)
                        {
                            mmmenu = menu;
                            break;
                        }
                    }
                }


                if (mmmenu != null)
                {
                    IParameter p = mmmenu.Parameter("ModuleDefault");
                    if (p != null)
                    {
                        ValueStatus valStatus = p.SetValue(1);
                        // Reset runs only on ValueOk, and its result is what the caller receives.
                        if (valStatus == ValueStatus.ValueOk)
                            ret = device.Reset();
                    }
                }
            }

            return ret;
        }
    }
}
