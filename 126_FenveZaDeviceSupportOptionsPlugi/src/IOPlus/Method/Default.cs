/*
 * Restores an option's defaults and resets it, reporting success as a boxed bool. It needs a
 * communications provider, finds the option's menu on the slot 1 device, writes 1 to
 * ModuleDefault, and only then calls device.Reset. A missing slot 1 device, menu or parameter, or
 * a rejected write, returns false.
 */
using System;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Slots;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
namespace FenveZa.DeviceSupport.Options.Plugins.IOPlus.Method
{
    [DeviceMethodMetadataAttributes("Default", 200, 65745, 65748)]
    public class Default : IDeviceMethodExtension
    {
        /// <summary>
        /// Restores the defaults of a IO Plus option and resets it
        /// </summary>
        public object Method(IDevice device, object arg1, object arg2)
        {
            bool ret = false;

            // The is test already fails on null; any other provider returns false without any
            // lookup.
            if (device.ValueProvider != null && device.ValueProvider is ICommsValueProvider)
            {
                IMenu mmmenu = null;
                IDevice slotDevice = device.Slot(1).Device;
                if (slotDevice != null)
                {
                    foreach (IMenu menu in slotDevice.Menus)
                    {
                        // Matches on both menu type and this option's slot number, keeping the
                        // first hit.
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
                        // Reset is reached only on ValueOk, so the defaults are written before the
                        // device restarts; Reset's result is returned.
                        if (valStatus == ValueStatus.ValueOk)
                            ret = device.Reset();
                    }
                }
            }

            return ret;
        }
    }
}
