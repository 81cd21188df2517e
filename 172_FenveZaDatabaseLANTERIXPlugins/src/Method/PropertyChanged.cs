/*
 * Routes device property-change notifications to follow-up actions and returns the notification
 * the caller should forward. Mode and Category changes rebuild menu mappings, and Mode also
 * re-registers mode-dependent polled parameters. Configuration-related names raise a configuration
 * event, and split display-name and serial-number parts are renamed to their combined property.
 */
namespace FenveZa.Database.LANTERIXPlugins.Method
{
    using FenveZa.DatabaseClient;
    using FenveZa.Devices;
    using System.ComponentModel;

    [DatabaseClient.DeviceMethodMetadataAttributes("PropertyChanged")]
    public class PropertyChanged : DatabaseClient.IDeviceMethodExtension
    {
        /// <summary>
        /// Returns null when arg1 is not a PropertyChangedEventArgs; otherwise it returns the
        /// incoming arguments or a replacement carrying the combined name.
        /// </summary>
        public object Method(IDevice device, object arg1, object arg2)
        {
            PropertyChangedEventArgs e = null;
            if (arg1 is PropertyChangedEventArgs)
            {
                e = arg1 as PropertyChangedEventArgs;
                // For Mode three steps run in order: menu mappings first, then the polled
                // parameter update, then the configuration event in the switch. Category only
                // reaches the menu step.
                if ((e.PropertyName == "Mode") || (e.PropertyName == "Category"))
                {
                    MenuChangeAction(device as Device);
                }
                if (e.PropertyName == "Mode")
                {
                    PostModeChangeAction(device as Device);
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
                        ConfigurationChangeAction(device as Device);
                        break;

                    case "Language":
                        LanguageChangeAction(device as Device);
                        break;

                    case "DisplayName1":
                    case "DisplayName2":
                    case "DisplayName3":
                    case "DisplayName4":
                        // A change to any of the four parts is reported as a change of the single
                        // DisplayName property, the way SerialNumber combines its two parts.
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

        private static void PostModeChangeAction(Device device)
        {
            // Without a value provider nothing is polled, so the poll list is left unchanged.
            if (device.ValueProvider != null)
            {
                Property.Mode.AddRemoveModeDependentParametersOnPoll(device, true);
            }
        }

        /// <summary>
        /// Wraps the mapping update in the Configuring state and restores the prior state
        /// afterwards. If the device is already Configuring, no state events are raised.
        /// </summary>
        private static void MenuChangeAction(Device device)
        {
            ConfigurationState state = device.ConfigurationState;
            if (state != ConfigurationState.Configuring)
            {
                device.RaiseConfigurationStateChanged(ConfigurationState.Configuring);
            }
            device.UpdateMenuMappings();
            if (state != ConfigurationState.Configuring)
            {
                device.RaiseConfigurationStateChanged(state);
            }
        }
        private static void ConfigurationChangeAction(Device device)
        {
            device.RaiseConfigurationEvent();
        }

        private static void LanguageChangeAction(Device device)
        {
            device.RaiseLanguageEvent();
        }
    }
}
