using System;

namespace FenveZa.Database.PowerlinkPlugins.Method
{
    using FenveZa.DatabaseClient;
    using FenveZa.Devices;
    using FenveZa.Menus;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using FenveZa.Slots;

    /// <summary>
    /// Resets the device to defaults
    /// </summary>
    [DatabaseClient.DeviceMethodMetadataAttributes("Default")]
    public class Default : DatabaseClient.IDeviceMethodExtension
    {
        #region IDeviceMethodExtension Members

        /// <summary>
        /// The method
        /// </summary>
        /// <param name="device">The this object</param>
        /// <param name="arg1">unknown.</param>
        /// <param name="arg2">unknown.</param>
        /// <returns>A value indicating whether the method is a success</returns>
        public object Method(IDevice device, object arg1, object arg2)
        {
            bool retVal = false;
            // Only a communications-backed value provider can write to the live module; any other
            // provider returns false without touching the device.
            if (device.ValueProvider != null && device.ValueProvider is ICommsValueProvider)
            {
                IMenu menu = null;
                IDevice innerDrive = device.Slot(1).Device;
                if (innerDrive != null)
                {
                    foreach (IMenu loopMenu in innerDrive.Menus)
                    {
                        // Same lookup as the firmware version property: the first MenuV2 menu on
                        // the slot 1 drive whose slot number matches this module.
                        if ((loopMenu.Type == MenuSubType.MenuV2) && (loopMenu.SlotNumber == device.SlotNumber))
                        {
                            menu = loopMenu;
                            break;
                        }
                    }
                }
                if (menu != null)
                {
                    // Do Default
                    IParameter parModbusDefault = menu.Parameter("ModuleDefault");
                    // The device reset runs only after the default request has been written
                    // successfully, so a failed or missing "ModuleDefault" parameter never
                    // triggers a reset.
                    if (parModbusDefault != null && parModbusDefault.SetValue(decimal.One) == ValueStatus.SetSuccess)
                    {
                        // The result is whatever the device reset reports, so defaults may have
                        // been written even when this returns false.
                        retVal = device.Reset();
                    }
                }
            }
            return retVal;
        }

        #endregion
    }

    /// <summary>
    /// Resets the device
    /// </summary>
    [DatabaseClient.DeviceMethodMetadataAttributes("Reset")]
    public class Reset : DatabaseClient.IDeviceMethodExtension
    {
        #region IDeviceMethodExtension Members

        /// <summary>
        /// The method
        /// </summary>
        /// <param name="device">The this object</param>
        /// <param name="arg1">unknown.</param>
        /// <param name="arg2">unknown.</param>
        /// <returns>A value indicating whether the method is a success</returns>
        public object Method(IDevice device, object arg1, object arg2)
        {
            bool retVal = false;
            // The `is` test is false for null, so this covers the same case as the explicit null
            // check in the defaults method.
            if (device.ValueProvider is ICommsValueProvider)
            {
                IMenu menu = null;
                IDevice innerDrive = device.Slot(1).Device;
                if (innerDrive != null)
                {
                    foreach (IMenu loopMenu in innerDrive.Menus)
                    {
                        if ((loopMenu.Type == MenuSubType.MenuV2) && (loopMenu.SlotNumber == device.SlotNumber))
                        {
                            menu = loopMenu;
                            break;
                        }
                    }
                }
                if (menu != null)
                {
                    // Send the reset command.
                    IParameter parModbusReset = menu.Parameter("ModuleReset");
                    // Writing 1 sends the reset command; unlike the defaults method, the device's
                    // own reset is not called and success means only that the write was accepted.
                    if (parModbusReset != null && parModbusReset.SetValue(decimal.One) == ValueStatus.SetSuccess)
                    {
                        retVal = true;
                    }
                }
            }
            return retVal;
        }

        #endregion
    }

    /// <summary>
    /// Save method; not supported for this device.
    /// </summary>
    [DatabaseClient.DeviceMethodMetadataAttributes("Save")]
    public class Save : DatabaseClient.IDeviceMethodExtension
    {
        #region IDeviceMethodExtension Members

        /// <summary>
        /// Not supported; always reports failure.
        /// </summary>
        /// <param name="device">The device to cast.</param>
        /// <param name="arg1">Ignored.</param>
        /// <param name="arg2">Ignored.</param>
        /// <returns>Always false</returns>
        public object Method(IDevice device, object arg1, object arg2)
        {
            // Always false, so callers must not rely on settings being stored through this method.
            return false;
        }

        #endregion
    }
}
