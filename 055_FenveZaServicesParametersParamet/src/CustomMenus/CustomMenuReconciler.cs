namespace FenveZa.Services.Parameters.ParameterManager.CustomMenus
{
    using System.ComponentModel.Composition;
    using System.Linq;

    using FenveZa.Connection;
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using FenveZa.Services.Devices.Parameters;

    using NLog;

    [Export(typeof(ICustomMenuReconciler))]
    class CustomMenuReconciler : ICustomMenuReconciler
    {
        private const string SolarPumpMenu = "SolarPump";
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// A private instance, not an import, so its state stays separate from other users of the
        /// extractor.
        /// </summary>
        private readonly CustomMenuExtractor _customMenuExtractor = new CustomMenuExtractor();

        public bool Reconcile(IDevice physicalDrive, IDevice drive)
        {
            // The main drive is reconciled first, then each option slot of the offline drive is
            // matched to the physical slot with the same number.
            bool changed = ReconcileDevice(physicalDrive, drive);
            
            foreach (var slot in drive.Slots)
            {
                // Assumes the physical drive has a slot for every offline slot number; an empty
                // slot gives a null device, which ReconcileDevice skips.
                var physicalDevice = physicalDrive.Slot(slot.Number).Device;
                var device = slot.Device;

                if (ReconcileDevice(physicalDevice, device))
                    changed = true;
            }

            // Saved once after all devices are handled, and only when something changed.
            if (changed)
            {
                // Make sure any changes are saved in the project file
                var parameterFile = drive.ValueProvider as IParameterFile;
                if (parameterFile != null)
                    parameterFile.Save();
            }

            return changed;
        }

        private bool ReconcileDevice(IDevice physicalDevice, IDevice device)
        {
            if (device != null && physicalDevice != null)
            {
                Log.Trace("Reconciling custom menus on {0}", GetDeviceAddressForLog(physicalDevice));
                if (AnyCustomMenusDiffer(physicalDevice, device))
                {
                    // May be null when the drive now has no customised menus; that null is passed
                    // on as the new custom menu set.
                    var customMenus = _customMenuExtractor.GetCustomMenus(physicalDevice);
                    device.UpdateCustomMenus(customMenus);
                    return true;
                }
            }

            return false;
        }

        private bool AnyCustomMenusDiffer(IDevice physicalDevice, IDevice device)
        {
            if (!(physicalDevice.ValueProvider is ICommsValueProvider))
                return false;

            var customisableMenus = device.Menus.Where(menu => menu.IsCustomisable).ToList();
            var userCustomisedMenus = customisableMenus.Where(menu => menu.IsUserCustomised).ToList();

            var customMenuCustomisations = _customMenuExtractor.GetMenuCustomisationData(physicalDevice).ToList();
            bool anyCustomisedOffline = userCustomisedMenus.Any();
            bool anyCustomisedOnline = customMenuCustomisations.Any(i => i.Version != 0);

            // A quick existence check: customised on one side only is a difference, whatever the
            // menu details.
            if (anyCustomisedOffline != anyCustomisedOnline)
            {
                Log.Debug("Custom menu existance diff: Online={0}, Offline={1}", anyCustomisedOnline, anyCustomisedOffline);
                return true;
            }

            // Both sides agree here, so false means both are uncustomised.
            if (!anyCustomisedOffline)
            {
                Log.Trace("No custom menus present on either side.");
                return false; //No custom menus present on either side.
            }
            
            foreach (var menu in customisableMenus)
            {
                bool offlineIsCustomised = menu.IsUserCustomised;
                // A menu missing from the online data yields the default value, whose version of
                // zero reads as uncustomised.
                MenuCustomisationData onlineCustomMenu = customMenuCustomisations.FirstOrDefault(d => d.Menu == menu.Number);
                bool onlineIsCustomised = onlineCustomMenu.Version != 0;

                if (offlineIsCustomised != onlineIsCustomised)
                    return true;
                
                if (!offlineIsCustomised) continue;

                Log.Debug("Custom menu {0} CRCs: Offline CRC={1}, Online CRC={2}", menu.Number, menu.CRC, onlineCustomMenu.Crc);
                // Because of a bug in the application that was releasesed to the public, there are redundant CRCs in the custom menu data for Solar Pump on H1v15 firmware
                // See HPC update Issue #95, #114-#115, #120
                // Once we can guarentee that Solar Pump will not be an issue across all available firmware versions, it is not worth the risk
                // to leave special case overrides in so we can contine to leave the warning (that the CRC check is being bypassed) but active the custom menu transfer regardless.
                if (menu.Number == 30 && menu.Caption == SolarPumpMenu && menu.CRC != 0) //Solar Pump custom menu
                {
                    Log.Warn("Possible CRC mismatch detected for Solar Pump custom menu due to old version of application being used. CRC check will be ignored.");
                    continue; 
                }

                // An offline CRC of zero is not compared, so such a menu is treated as matching.
                if (menu.CRC != 0 && menu.CRC != onlineCustomMenu.Crc)
                    return true;
            }

            return false;
        }

        private string GetDeviceAddressForLog(IDevice device)
        {
            var connection = device.ValueProvider as IConnection;
            // "?" stands in the log when the device is not reached through a connection.
            return connection != null ? (string)connection.Settings.Address : "?";
        }
    }

}
