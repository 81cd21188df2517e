using System.ComponentModel;
using FenveZa.Devices;
using FenveZa.DeviceSupport.GT8.Plugins.Base.Property;

namespace FenveZa.DeviceSupport.GT8.Plugins.Base.Method
{
    /// <summary>
    /// Family-wide GT8 property-change handler; the Elevator and Pump handlers derive from it and
    /// give their own mode-dependent parameter list.
    /// </summary>
    [DeviceMethodMetadataAttributes("PropertyChanged")]
    public class PropertyChanged : IDeviceMethodExtension
    {
        /// <summary>
        /// Returns the event args to forward: the same instance, or for a display-name or
        /// serial-number part a new instance naming the whole property; null when arg1 is not a
        /// PropertyChangedEventArgs.
        /// </summary>
        public object Method(IDevice device, object arg1, object arg2)
        {
            PropertyChangedEventArgs result = null;
            if (arg1 is PropertyChangedEventArgs pce)
            {
                var deviceExtension = device as IDevicePluginSupport;
                result = pce;

                if (pce.PropertyName == nameof(IDevice.Mode) || pce.PropertyName == "Category")
                {
                    MenuChangeAction(deviceExtension);
                }

                if (pce.PropertyName == nameof(IDevice.Mode) && device.ValueProvider != null)
                {
                    AddRemoveModeDependentParametersOnPoll(device, true);
                }

                switch (pce.PropertyName)
                {
                    case "Mode":
                    case "Region":
                    case "Model":
                    case "PowerStage":
                    case "ControlBoard":
                    case "InternalIO":
                    case "PositionFbckInterface":
                        deviceExtension.RaiseConfigurationEvent();
                        break;
                    case "Language":
                        deviceExtension.RaiseLanguageEvent();
                        break;
                    case "DisplayName1":
                    case "DisplayName2":
                    case "DisplayName3":
                    case "DisplayName4":
                        result = new PropertyChangedEventArgs("DisplayName");
                        break;
                    case "SerialNumber1":
                    case "SerialNumber2":
                        result = new PropertyChangedEventArgs("SerialNumber");
                        break;
                }
            }

            return result;
        }

        protected virtual void AddRemoveModeDependentParametersOnPoll(IDevice device, bool add)
        {
            Mode.AddRemoveModeDependentParametersOnPoll(device, add);
        }

        /// <summary>
        /// Holds the device in ContentConfiguration while the menu mappings are rebuilt, then
        /// restores its state.
        /// </summary>
        private static void MenuChangeAction(IDevicePluginSupport device)
        {
            var oldConfigurationState = device.ConfigurationState;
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
    }
}
