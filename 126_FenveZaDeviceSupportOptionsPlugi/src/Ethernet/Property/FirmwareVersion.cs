using System;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Slots;
using FenveZa.Parameters;

namespace FenveZa.DeviceSupport.Options.Plugins.Ethernet.Property
{
    /// <summary>
    /// Returns the firmware version of the option
    /// </summary>
    [DevicePropertyMetadataAttributes("FirmwareVersion", 400, 65966, 65973, 65969)]
    public class FirmwareVersion : IDevicePropertyExtension
    {
        /// <summary>
        /// Reads the firmware version from the option's menu
        /// </summary>
        /// <param name="device"></param>
        /// <returns>Firmware version as an integer</returns>
        public object GetProperty(IDevice device)
        {
            // Returned as 0 when slot 1 holds no device, no MMP menu matches or SwVersion is
            // missing; a read 0 looks the same.
            int firmwareVersion = 0;
            IMenu mmmenu = null;
            IDevice slotDevice = device.Slot(1).Device;
            if (slotDevice != null)
            {
                foreach (IMenu menu in slotDevice.Menus)
                {
                    // Only the first MMP menu with this option's slot number is read.
                    if (menu.Type == MenuSubType.MMP && menu.SlotNumber == device.SlotNumber)
                    {
                        mmmenu = menu;
                        break;
                    }
                }
            }
            if (mmmenu != null)
            {
                // The cast lets null through but throws if the object is not an IParameter.
                IParameter p = mmmenu.Parameter("SwVersion");
                if (p != null)
                {
                    // AsInt converts whatever the parameter holds into the returned integer.
                    firmwareVersion = p.GetValue().AsInt;
                }
            }
            return firmwareVersion;
        }

        /// <summary>
        /// Does nothing
        /// </summary>
        /// <param name="device"> Device </param>
        /// <param name="arg1"> Not used </param>
        /// <param name="arg2"> Not used </param>
        /// <param name="arg3"> Not used </param>
        /// <returns> Always false </returns>
        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            return false;
        }
    }
}
