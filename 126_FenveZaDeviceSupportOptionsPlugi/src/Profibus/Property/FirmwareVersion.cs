using FenveZa.Common;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using System;

namespace FenveZa.DeviceSupport.Options.Plugins.Profibus.Property
{
    /// <summary>
    /// This <see cref="IDevicePropertyExtension"/> provides the FirmwareVersion for a Profibus Module.
    /// This is derived from the management menu held within the module.
    /// </summary>
    [DevicePropertyMetadataAttributes("FirmwareVersion", 400, 65979)]
    public class FirmwareVersion : IDevicePropertyExtension
    {
        /// <summary>
        /// Provides a unique implementation of the GetProperty method that allows the Profibus Module version to be derived from the
        /// software version parameter in the management menu.
        /// </summary>
        /// <param name="device">Instance of the <see cref="IDevice"/> to which the property value is to be retrieved</param>
        /// <returns>
        /// Returns Firmware Version if the property is supported, otherwise returns 0
        /// </returns>
        public object GetProperty(IDevice device)
        {
            // Stays 0 if slot 1 holds no device, no matching management menu is found, or
            // SwVersion is missing. That 0 looks the same as a reported version of 0.
            int result = 0;
            IMenu mgmtMenu = null;

            // The menus are read from the device in slot 1, not from this device.
            IDevice profibusModule = device.Slot(1).Device;
            if (profibusModule != null)
            {
                foreach (IMenu menu in profibusModule.Menus)
                {
                    // A menu must be a management menu and carry this device's slot number to be
                    // taken. The break keeps the first match.
                    if ((menu.Type == MenuSubType.ManagementMenu) && (menu.SlotNumber == device.SlotNumber))
                    {
                        mgmtMenu = menu;
                        break;
                    }
                }
            }

            if (mgmtMenu != null)
            {
                IParameter swVersionParameter = mgmtMenu.Parameter("SwVersion");
                if (swVersionParameter != null)
                {
                    result = swVersionParameter.GetValue().AsInt;
                }
            }

            return result;
        }

        /// <summary>
        /// Provides a not supported implementation of the SetProperty method.
        /// </summary>
        /// <param name="device">Instance of the <see cref="IDevice"/>on which this extension operates</param>
        /// <param name="arg1">Unused input argument</param>
        /// <param name="arg2">Unused input argument</param>
        /// <param name="arg3">Unused input argument</param>
        /// <returns>
        /// This function is not supported, returns false
        /// </returns>
        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            // Writes are always refused, and the arguments are not read.
            return false;
        }
    }
}
