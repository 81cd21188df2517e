/*
 * Reacts to device property change notifications by name. It refreshes menu mappings, registers
 * mode-dependent parameters for polling, raises configuration or language events, applies a queued
 * region default, or renames the notification. The returned event args are the input unchanged,
 * except that display name and serial number parts are merged into one name each. A Mode change
 * passes through all three switches in order: menu remapping, then poll registration, then the
 * configuration event and pending default.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using System.ComponentModel;
using FenveZa.DeviceSupport.Olympian.Plugins.Base.Property;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Method
{
    [DeviceMethodMetadataAttributes("PropertyChanged", 1)]
    public class PropertyChanged : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            PropertyChangedEventArgs result = null;
            var pce = arg1 as PropertyChangedEventArgs;
            if (pce != null)
            {
                // The plugin support view is what the menu, configuration and language helpers act
                // on; the mode helpers use the plain device.
                var deviceExtension = device as IDevicePluginSupport;
                // The caller gets the original args back unless the last switch substitutes new
                // ones.
                result = pce;

                // Three separate switches are used because Mode needs handling in each, and one
                // switch cannot hold the same case label twice.
                switch (pce.PropertyName)
                {
                    case nameof(IDevice.Mode):
                    case "Category":
                        MenuChangeAction(deviceExtension);
                        break;
                }
                switch (pce.PropertyName)
                {
                    case nameof(IDevice.Mode):
                        // Runs after the menu remapping above and before the configuration event
                        // and default below.
                        PostModeChangeAction(device);
                        break;
                }
                switch (pce.PropertyName)
                {
                    case nameof(IDevice.Region):
                    case nameof(IDevice.Model):
                    case "PowerStage":
                    case "ControlBoard":
                        ConfigurationChangeAction(deviceExtension);
                        break;

                    case nameof(IDevice.Language):
                        LanguageChangeAction(deviceExtension);
                        break;
                    
                    case nameof(IDevice.Mode):
                        ConfigurationChangeAction(deviceExtension);
                        DefaultChangeAction(device);
                        break;

                    // Any of the four display name parts is reported to the caller as a change to
                    // DisplayName; SerialNumber1 and SerialNumber2 likewise become SerialNumber.
                    case "DisplayName1":
                    case "DisplayName2":
                    case "DisplayName3":
                    case "DisplayName4":
                        result = new PropertyChangedEventArgs(nameof(IDevice.DisplayName));
                        break;

                    case "SerialNumber1":
                    case "SerialNumber2":
                        result = new PropertyChangedEventArgs(nameof(IDevice.SerialNumber));
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Registers only when a value provider is attached, and here it always adds and never
        /// removes.
        /// </summary>
        private void PostModeChangeAction(IDevice device)
        {
            if (device.ValueProvider != null)
            {
                AddRemoveModeDependentParametersOnPoll(device, true);
            }
        }

        /// <summary>
        /// Add or remove a parameters to activate or deactivate a polling loop. 
        /// </summary>
        /// <param name="device"></param>
        /// <param name="add">All parameters needed to determine the overall state. Monitor ax.26 and ax.7.
        /// If we have a value the polling will work. </param>
        protected virtual void AddRemoveModeDependentParametersOnPoll(IDevice device, bool add)
        {
            // Virtual so a subclass can change what is polled; the base forwards to the static
            // helper on Mode.
            Mode.AddRemoveModeDependentParametersOnPoll(device, add);
        }

        /// <summary>
        /// Switches the device into ContentConfiguration while menu mappings are rebuilt, then
        /// restores the previous state; if it was already ContentConfiguration, no state event is
        /// raised at either end.
        /// </summary>
        private static void MenuChangeAction(IDevicePluginSupport device)
        {
            var configuration = device as IDeviceConfiguration;

            var oldConfigurationState = configuration.ConfigurationState;
            if (oldConfigurationState != ConfigurationState.ContentConfiguration)
            {
                device.RaiseConfigurationStateChanged(ConfigurationState.ContentConfiguration);
            }

            device.UpdateMenuMappings();

            if (oldConfigurationState != ConfigurationState.ContentConfiguration)
            {
                device.RaiseConfigurationStateChanged(oldConfigurationState);
            }
        }

        private static void ConfigurationChangeAction(IDevicePluginSupport device)
        {
            device.RaiseConfigurationEvent();
        }

        private static void LanguageChangeAction(IDevicePluginSupport device)
        {
            device.RaiseLanguageEvent();
        }

        /// <summary>
        /// Consumes a region queued in the shared static PendingRegion once: it applies the default
        /// with the stored scope, then clears the region and resets the scope to Ddsm so a later
        /// Mode change does not apply it again.
        /// </summary>
        private static void DefaultChangeAction(IDevice device)
        {
            if (PendingRegion.Region != null)
            {
                device.Default(PendingRegion.Region, PendingRegion.Scope);
                PendingRegion.Region = null;
                PendingRegion.Scope = DefaultScope.Ddsm;
            }
        }

    }
}
