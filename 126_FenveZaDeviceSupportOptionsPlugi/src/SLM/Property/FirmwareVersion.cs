using FenveZa.Common;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using System;

namespace FenveZa.DeviceSupport.Options.Plugins.SLM.Property
{
    /// <summary>
    /// This <see cref="IDevicePropertyExtension"/> provides the FirmwareVersion for a Safe Motion Module.
    /// This is derived from the management menu held within the module.
    /// </summary>
    [DevicePropertyMetadataAttributes("FirmwareVersion", 100, 65643)]
    public class FirmwareVersion : IDevicePropertyExtension
    {
        /// <summary>
        /// Provides a unique implementation of the GetProperty method that allows the Safe Motion Module version to be derived from the
        /// software version parameter in the management menu.
        /// </summary>
        /// <param name="device">Instance of the <see cref="IDevice"/> to which the property value is to be retrieved</param>
        /// <returns>
        /// Returns Firmware Version if the property is supported, otherwise returns 0
        /// </returns>
        public object GetProperty(IDevice device)
        {
            // Stays 0 when slot 1 has no device, no matching management menu is found, or
            // SwVersion is missing. That 0 is indistinguishable from a reported version of 0.
            int result = 0;
            IMenu mgmtMenu = null;

            // The menus are read from the device in slot 1, not from this device.
            IDevice encModule = device.Slot(1).Device;
            if (encModule != null)
            {
                foreach (IMenu menu in encModule.Menus)
                {
                    // A management menu is taken only when its SlotNumber equals this device's
                    // slot number. The break keeps the first match.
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
            // Setting the version is never supported, and the arguments are left unread.
            return false;
        }
    }
}
