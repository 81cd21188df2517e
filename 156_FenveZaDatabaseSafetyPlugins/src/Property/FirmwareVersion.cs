/*
 * Reads a device's software version as an integer by searching the menus of the device in slot 1
 * for the OptionSmart menu matching this device's slot, then reading its "SwVersion" parameter;
 * SetProperty ignores its arguments and returns false.
 */
using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using System;

namespace FenveZa.Database.SafetyPlugins.Property
{
    [DevicePropertyMetadataAttributes("FirmwareVersion")]
    public class FirmwareVersion : IDevicePropertyExtension
    {
        public object GetProperty(IDevice device)
        {
            var retVal = 0;
            FenveZa.Menus.IMenu menu = null;
            // The device held by slot 1 serves as the parent whose menus are searched; without
            // one, the result stays 0.
            var slot = device.Slot(1);
            var parentDevice = slot.Device;
            if (parentDevice is not null)
            {
                foreach (var m in parentDevice.Menus)
                {
                    if (m.Type == MenuSubType.OptionSmart && m.SlotNumber == device.SlotNumber)
                    {
                        menu = m;
                        break;
                    }
                }
            }
            if (menu is not null)
            {
                var parameter = menu.Parameter("SwVersion");
                if (parameter is not null)
                {
                    // A missing menu or parameter leaves the initial 0 as the returned value.
                    retVal = parameter.GetValue().AsInt;
                }
            }
            return retVal;
        }

        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {

            return false;
        }
    }
}
