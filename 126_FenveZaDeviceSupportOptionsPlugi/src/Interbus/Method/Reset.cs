/*
 * Resets an option by writing 1 to its ModuleReset parameter through a communications provider,
 * returning true as a boxed bool when the write is accepted. The option's menu is found on the
 * slot 1 device by menu type and slot number. It never calls device.Reset.
 */
using System;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Slots;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
namespace FenveZa.DeviceSupport.Options.Plugins.Interbus.Method
{
    [DeviceMethodMetadataAttributes("Reset", 400, 65940, 65950)]
    public class Reset : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            bool ret = false;

            // The is test is false for null, so a missing provider returns false.
            if (device.ValueProvider is ICommsValueProvider)
            {
                IMenu mmmenu = null;
                IDevice slotDevice = device.Slot(1).Device;
                if (slotDevice != null)
                {
                    foreach (IMenu menu in slotDevice.Menus)
                    {
                        // Only the first MMP menu for this option's slot is used.
                        if (menu.Type == MenuSubType.MMP && menu.SlotNumber == device.SlotNumber)
                        {
                            mmmenu = menu;
                            break;
                        }
                    }
                }


                if (mmmenu != null)
                {
                    IParameter p = mmmenu.Parameter("ModuleReset");
                    if (p != null)
                    {
                        ValueStatus valStatus = p.SetValue(1);
                        // The result is true only on ValueOk; every other status returns false.
                        if (valStatus == ValueStatus.ValueOk)
                            ret = true;
                    }
                }
            }

            return ret;
        }
    }
}
