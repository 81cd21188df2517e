/*
 * Restores module defaults on an option over a communications provider and then resets the device,
 * returning the outcome as a boxed bool. The slot 1 device's menus are searched for this option's
 * menu, 1 is written to ModuleDefault, and Reset is called only after an accepted write.
 */
using System;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Slots;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
namespace FenveZa.DeviceSupport.Options.Plugins.Interbus.Method
{
    [DeviceMethodMetadataAttributes("Default", 400, 65940, 65950)]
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
                        // Takes the first MMP menu whose slot number matches this option's; no
                        // match yields false.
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
                        // Only ValueOk leads to Reset, whose result is then returned.
                        if (valStatus == ValueStatus.ValueOk)
                            ret = device.Reset();
                    }
                }
            }

            return ret;
        }
    }
}
