/*
 * Handles a device property-change notification. A Category change rebuilds the menu mappings, and
 * Region, Model, PowerStage or ControlBoard changes raise a configuration event. A Language change
 * raises a language event, and the numbered DisplayName and SerialNumber changes are folded into
 * one name each. The resulting args, original or replaced, go back to the caller, or null when
 * arg1 is not a PropertyChangedEventArgs.
 */
using System.ComponentModel;
using FenveZa.Devices;


namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Method
{
    [DeviceMethodMetadataAttributes("PropertyChanged", 3)]
    public class PropertyChanged : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            PropertyChangedEventArgs args = null;
            if (arg1 is PropertyChangedEventArgs)
            {
                IDevicePluginSupport dev = device as IDevicePluginSupport;
                args = arg1 as PropertyChangedEventArgs;
                // Category is checked before and outside the switch, so it does its menu update
                // and then passes through the switch with no further action.
                if (args.PropertyName == "Category")
                {
                    MenuChangeAction(dev);
                }

                switch (args.PropertyName)
                {
                    case "Region":
                    case "Model":
                    case "PowerStage":
                    case "ControlBoard":
                        ConfigurationChangeAction(dev);
                        break;
                    case "Language":
                        LanguageChangeAction(dev);
                        break;
                    case "DisplayName1":
                    case "DisplayName2":
                    case "DisplayName3":
                    case "DisplayName4":
                        // A new args object replaces the incoming one, so a change to any of the
                        // four DisplayName parts is reported as a single DisplayName change.
                        args = new PropertyChangedEventArgs("DisplayName");
                        break;
                    case "SerialNumber1":
                    case "SerialNumber2":
                        args = new PropertyChangedEventArgs("SerialNumber");
                        break;
                }
            }
            return args;
        }

        static void MenuChangeAction(IDevicePluginSupport device)
        {
            // The prior state is kept so it can be restored after the update. If the device was
            // already Busy, neither event is raised and the state is left to whoever set it.
            ConfigurationState oldConfigState = device.ConfigurationState;
            if (oldConfigState != ConfigurationState.Busy)
            {
                device.RaiseConfigurationStateChanged(ConfigurationState.Busy);
            }
            device.UpdateMenuMappings();
            if (oldConfigState != ConfigurationState.Busy)
            {
                device.RaiseConfigurationStateChanged(oldConfigState);
            }
        }

        static void ConfigurationChangeAction(IDevicePluginSupport device)
        {
            device.RaiseConfigurationEvent();
        }

        static void LanguageChangeAction(IDevicePluginSupport device)
        {
            device.RaiseLanguageEvent();
        }

        static void DefaultChangeAction(IDevice device)
        {
            // Applies the pending region once, then clears it and resets the scope to Current, so
            // a second call does nothing.
            if (PendingRegion.Region != null)
            {
                device.Default(PendingRegion.Region, PendingRegion.Scope);
                PendingRegion.Region = null;
                PendingRegion.Scope = DefaultScope.Current;
            }
        }



    }
}
