using System;
using System.Linq;

namespace FenveZa.Database.PowerlinkPlugins.Property
{
    using FenveZa.DatabaseClient;
    using FenveZa.Devices;
    using FenveZa.Menus;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using FenveZa.Slots;

    /// <summary>
    /// Obtains the firmware version from the powerlink device.
    /// </summary>
    [DatabaseClient.DevicePropertyMetadataAttributes("FirmwareVersion")]
    public class FirmwareVersion : DatabaseClient.IDevicePropertyExtension
    {
        #region IDevicePropertyExtension Members

        /// <summary>
        /// Get firmware version number
        /// </summary>
        /// <param name="device">The device to cast</param>
        /// <returns>The FirmwareVersion</returns>
        public object GetProperty(IDevice device)
        {
            // Stays 0 when the inner drive, the matching menu or the "SwVersion" parameter is
            // missing, so callers cannot tell an absent version from version 0.
            int firmwareVersion = 0;

            IMenu menu = null;
            // The version is read from the drive in slot 1 rather than from this module; the casts
            // throw InvalidCastException if the device does not expose slots or the inner drive
            // does not expose menus.
            IDevice innerDrive = device.Slot(1).Device;
            if (innerDrive != null)
            {
                foreach (IMenu loopMenu in innerDrive.Menus)
                {
                    // A module is matched to its MenuV2 menu by slot number; the first match wins,
                    // so a second MenuV2 menu for the same slot is never read.
                    if ((loopMenu.Type == MenuSubType.MenuV2) && (loopMenu.SlotNumber == device.SlotNumber))
                    {
                        menu = loopMenu;
                        break;
                    }
                }
            }
            if (menu != null)
            {
                IParameter parFirmwareVersion = menu.Parameter("SwVersion");
                if (parFirmwareVersion != null)
                {
                    // The value is read as an int, so any fractional part of the parameter is not
                    // carried into the result.
                    firmwareVersion = parFirmwareVersion.GetValue().AsInt;
                }
            }
            return firmwareVersion;
        }

        /// <summary>
        /// LEAVE UNIMPLEMENTED
        /// </summary>
        /// <param name="device">The device to cast</param>
        /// <param name="arg1">unknown.</param>
        /// <param name="arg2">unknown.</param>
        /// <param name="arg3">The firmware version</param>
        /// <returns>A value indicating whether the property could be set</returns>
        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            // Writing is not supported, so every arguments combination reports failure.
            return false;
        }

        #endregion
    }
}
