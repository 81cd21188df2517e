using System.ComponentModel;
using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Database.HeliumPlugins.Property;

namespace FenveZa.Database.HeliumPlugins.Method
{
    /// <summary>
    /// Checks for property changes in the device.
    /// </summary>
    [DeviceMethodMetadataAttributes("PropertyChanged")]  
    public class PropertyChanged : IDeviceMethodExtension
    {
        /// <summary>
        /// Checks for Property changes on the device.
        /// </summary>
        /// <param name="device">The device that property changed event occurred on.</param>
        /// <param name="arg1">The property that was changed.</param>
        /// <param name="arg2"></param>
        /// <returns></returns>
        public object Method(IDevice device, object arg1, object arg2)
        {
            PropertyChangedEventArgs propChangedArgs = null;

            if (arg1 is PropertyChangedEventArgs)
            {
                propChangedArgs = arg1 as PropertyChangedEventArgs;
                
                // Menus are rebuilt before the polling setup and configuration events run for the
                // new mode.
                if (propChangedArgs.PropertyName == "Mode" || 
                        propChangedArgs.PropertyName == "Category")
                {
                    MenuChangeAction(device as Device);
                }

                if (propChangedArgs.PropertyName == "Mode")
                {
                    PostModeChangeAction(device as Device);
                }
 
                switch (propChangedArgs.PropertyName)
                {
                    case ("Region"):
                    case ("Model"):
                    case ("PowerStage"):
                    case ("ControlBoard"):
                        ConfigurationChangeAction(device as Device);
                        break;

                    case ("Language"):
                        LanguageChangeAction(device as Device);
                        break;

                    // The five display name words are reported as a single DisplayName change, and
                    // the same is done for the serial number words below.
                    case ("DisplayName1"):
                    case ("DisplayName2"):
                    case ("DisplayName3"):
                    case ("DisplayName4"):
                    case ("DisplayName5"):
                        propChangedArgs = new PropertyChangedEventArgs("DisplayName");
                        break;

                    case ("SerialNumber1"):
                    case ("SerialNumber2"):
                    case ("SerialNumber3"):
                        propChangedArgs = new PropertyChangedEventArgs("SerialNumber");
                        break;

                    // Configuration is raised before any pending region default is applied.
                    case ("Mode"):
                        ConfigurationChangeAction(device as Device);
                        DefaultChangeAction(device);
                        break;
                }
            }
            // The caller gets either the original event args or one mapped to the combined
            // property name.
            return propChangedArgs;
        }

        /// <summary>
        /// This action included Polling setup.
        /// Bug 16424: Some drives are for OpenLoop and Closed loop mode regions and need a poll to know what mode they are in. Once mode is 
        /// selected or changed everything else in poll will be affected by this. So this
        /// method sets up the Poll now as after this configuration has been included fully everything else needs to be Monitored fully as well.
        /// </summary>
        /// <param name="device">The device causing the mode change</param>
        private static void PostModeChangeAction(Device device)
        {
              if (device.ValueProvider != null)
                {
                    Mode.AddRemoveModeDependentParametersOnPoll(device, true);
                }
        }

        private static void MenuChangeAction(Device device)
        {
            Devices.ConfigurationState configState = device.ConfigurationState;
            // The state is set to MenuConfigurationNeeded while the mappings update, and the
            // earlier state is restored afterwards.
            if (configState != FenveZa.Devices.ConfigurationState.MenuConfigurationNeeded)
            {
                device.RaiseConfigurationStateChanged(FenveZa.Devices.ConfigurationState.MenuConfigurationNeeded);
            }

            device.UpdateMenuMappings();

            if (configState != FenveZa.Devices.ConfigurationState.MenuConfigurationNeeded)
            {
                device.RaiseConfigurationStateChanged(configState);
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
        /// <summary>This method actions the pending region change.</summary>
        /// <param name="device">The device.</param>
        private static void DefaultChangeAction(IDevice device)
        {
            // The pending region is applied once and then cleared, so that a later mode change
            // does not default the drive again.
            if (PendingRegion.Region != null)
            {
                device.Default(PendingRegion.Region, PendingRegion.Scope);
                PendingRegion.Region = null;
                PendingRegion.Scope = DefaultScope.None;
            }
        }
    }

}
