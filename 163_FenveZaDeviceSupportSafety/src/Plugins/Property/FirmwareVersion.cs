namespace FenveZa.DeviceSupport.Safety.Plugins.Property
{
    using FenveZa.Devices;
    using FenveZa.Menus;
    using FenveZa.Parameters;
    using FenveZa.Slots;
    using System;

    /// <summary>
    /// Property class for FirmwareVersion
    /// </summary>
    [DevicePropertyMetadataAttributes("FirmwareVersion", 500, new int[] { 66038, 66039 })]
    public class FirmwareVersion : IDevicePropertyExtension
    {
        #region IDevicePropertyExtension Members

        /// <summary>
        /// Gets the property.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>returns object</returns>
        public object GetProperty(IDevice device)
        {
            // Stays 0 when slot 1 is empty, no menu matches, or the menu has no SwVersion, so
            // those cases read as version 0.
            int firmRevision = 0;
            IMenu slotMenu = null;
            // The version is read from the device in slot 1, not from this module itself.
            IDevice commsDriver = device.Slot(1).Device;

            if (commsDriver != null)
            {
                foreach (IMenu menu in commsDriver.Menus)
                {
                    // Takes the first ModuleData menu whose slot number matches this module's
                    // slot; any later match is ignored.
                    if ((menu.Type == MenuSubType.ModuleData) && (menu.SlotNumber == device.SlotNumber))
                    {
                        slotMenu = menu;
                        break;
                    }
                }
            }

            if (slotMenu != null)
            {
                IParameter param = slotMenu.Parameter("SwVersion");
                if (param != null)
                {
                    firmRevision = param.GetValue().AsInt;
                }
            }

            return firmRevision;
        }

        #endregion

        #region IDevicePropertyExtension Members

        /// <summary>
        /// Sets the property.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="arg1">The first arg.</param>
        /// <param name="arg2">The second arg.</param>
        /// <param name="arg3">The third arg.</param>
        /// <returns>returns bool</returns>
        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            // The firmware version cannot be written here; this always returns false and changes
            // nothing.
            return false;
        }
        #endregion
    }
}
