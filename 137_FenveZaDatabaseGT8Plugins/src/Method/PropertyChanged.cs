/*
 * Handles a device's property-change notifications: arg1 must be a PropertyChangedEventArgs, its
 * property name picks the side effects on the device, and the return is the incoming args or a
 * renamed replacement. A "Mode" change runs three steps in order: menu remapping, the
 * mode-dependent poll update, then the configuration event. A "Category" change only remaps menus.
 * Numbered display-name and serial-number properties are collapsed into a single "DisplayName" or
 * "SerialNumber" notification.
 */
using FenveZa.DatabaseClient;
using FenveZa.Database.GT8Plugins.Property;
using FenveZa.Devices;
using FenveZa.Connection;

namespace FenveZa.Database.GT8Plugins.Method
{
    [DeviceMethodMetadataAttributes("PropertyChanged")]    
    public class PropertyChanged : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            // Stays null when arg1 is not a PropertyChangedEventArgs, so callers get null back
            // rather than the original argument.
            var outArg = (object)null;
                 
            if (arg1 is System.ComponentModel.PropertyChangedEventArgs)
            {
                var eventArgs = arg1 as System.ComponentModel.PropertyChangedEventArgs;
                outArg = eventArgs;
                if (eventArgs.PropertyName == "Mode" || eventArgs.PropertyName == "Category")
                {
                    MenuChangeAction(device as Device);
                }

                if (eventArgs.PropertyName == "Mode")
                {
                    PostModeChangeAction(device as Device);
                } 

                switch (eventArgs.PropertyName)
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
                        // Any of the four numbered names is reported as the single "DisplayName"
                        // property; for example "DisplayName3" comes in and args named
                        // "DisplayName" go out.
                        outArg = new System.ComponentModel.PropertyChangedEventArgs("DisplayName");
                        break;
                    case "SerialNumber1":
                    case "SerialNumber2":
                        outArg = new System.ComponentModel.PropertyChangedEventArgs("SerialNumber");
                        break;
                    default:
                        break;
                }
            }

            return outArg;
        }

        /// <summary>
        /// Does nothing when the device has no value provider; otherwise it passes true to the mode
        /// helper so the polled mode-dependent parameters are updated.
        /// </summary>
        private static void PostModeChangeAction(Device device)
        {
            if (device.ValueProvider != null)
            {
                Mode.AddRemoveModeDependentParametersOnPoll(device, true);
            } 
        }

        private static void MenuChangeAction(Device device)
        {
            // Captured before remapping so it can be restored afterwards; if the device is already
            // in Error, no state events are raised at all and it stays in Error.
            var originalState = device.ConfigurationState;
            if (originalState != ConfigurationState.Error)
            {
                device.RaiseConfigurationStateChanged(ConfigurationState.Error);
            }

            device.UpdateMenuMappings();

            if (originalState != ConfigurationState.Error)
            {
                device.RaiseConfigurationStateChanged(originalState);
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
