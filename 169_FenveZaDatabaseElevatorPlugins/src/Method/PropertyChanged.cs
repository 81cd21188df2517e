/*
 * Reacts to a device property change and returns the event args to publish. Mode and Category
 * changes rebuild menu mappings. A Mode change then re-registers mode-dependent parameter
 * monitoring, and Mode plus the hardware-configuration properties raise a configuration event, in
 * that order. The split DisplayName and SerialNumber parts are renamed to their combined property,
 * so listeners see one name whichever part changed.
 */
using System.ComponentModel;
using FenveZa.Menus;
using FenveZa.DatabaseClient;
using FenveZa.Properties;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Database.ElevatorPlugins.Method
{
    [DeviceMethodMetadataAttributes("PropertyChanged")]
    public class PropertyChanged : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            // Stays null when arg1 isn't PropertyChangedEventArgs, so callers get null back.
            PropertyChangedEventArgs e = null;

            if (arg1 is PropertyChangedEventArgs)
            {
                e = arg1 as PropertyChangedEventArgs;

                // check if event is from mode property (issues reset of current state)
                if (e.PropertyName == "Mode" || e.PropertyName == "Category")
                {
                    this.MenuChangeAction(device as Device);
                }

                // check if event is from mode property (specific mode plug-in)
                if (e.PropertyName == "Mode")
                {
                    // Mode.SetProperty removes the old mode's registrations before writing the new
                    // mode; this call adds the ones for the mode device.Mode now reports.
                    this.PostModeChangeAction(device as Device);
                }

                switch (e.PropertyName)
                {
                    case "Mode":
                    case "Region":
                    case "Model":
                    case "PowerStage":
                    case "ControlBoard":
                    case "InternalIO":
                    case "PositionFbckInterface":
                        this.ConfigurationChangeAction(device as Device);
                        break;
                    case "Language":
                        LanguageChangeAction(device as Device);
                        break;
                    case "DisplayName1":
                    case "DisplayName2":
                    case "DisplayName3":
                    case "DisplayName4":
                        // Example: a change to DisplayName3 is returned as a DisplayName change,
                        // whose value DisplayName.GetProperty rebuilds from all four parts.
                        e = new PropertyChangedEventArgs("DisplayName");
                        break;
                    case "SerialNumber1":
                    case "SerialNumber2":
                        e = new PropertyChangedEventArgs("SerialNumber");
                        break;
                }
            }

            return e;
        }

        /// <summary>
        /// Posts the change mode action.
        /// </summary>
        /// <param name="device">The device.</param>
        private void PostModeChangeAction(Device device)
        {
            if (device.ValueProvider != null)
            {
                Property.Mode.AddRemoveModeDependentParametersOnPoll(device, true);
            }
        }

        /// <summary>
        /// Brackets the menu remap with an Offline state and then restores the previous state, so
        /// listeners see the configuration go offline and come back. When the device is already
        /// Offline, neither event is raised.
        /// </summary>
        private void MenuChangeAction(Device device)
        {
            // reset configuration state
            ConfigurationState oldState = device.ConfigurationState;
            if (oldState != ConfigurationState.Offline)
            {
                device.RaiseConfigurationStateChanged(ConfigurationState.Offline);
            }

            device.UpdateMenuMappings();

            if (oldState != ConfigurationState.Offline)
            {
                device.RaiseConfigurationStateChanged(oldState);
            }
        }

        /// <summary>
        /// Configurations the change action.
        /// </summary>
        /// <param name="device">The device.</param>
        private void ConfigurationChangeAction(Device device)
        {
            // Reached for Mode as well as the hardware properties, after any menu remap above.
            device.RaiseConfigurationEvent();
        }

        /// <summary>
        /// Languages the change action.
        /// </summary>
        /// <param name="device">The device.</param>
        private void LanguageChangeAction(Device device)
        {
            device.RaiseLanguageEvent();
        }
    }
}
