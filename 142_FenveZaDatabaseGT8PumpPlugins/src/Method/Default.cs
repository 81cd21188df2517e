using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
namespace FenveZa.Database.GT8PumpPlugins.Method
{
    /// <summary>
    /// Restores drive defaults by writing a defaults code and resetting the drive. This only works
    /// over a live connection.
    /// </summary>
    [DeviceMethodMetadataAttributes("Default")]
    public class Default : IDeviceMethodExtension
    {
        #region IDeviceMethodExtension Members

        /// <summary>
        /// To be used by the extentions to determine their behaviour, when the property is being utilised.
        /// </summary>
        /// <param name="device">The <see cref="IDevice"/> that implements the method.</param>
        /// <param name="arg1">The default value</param>
        /// <param name="arg2">The default scope</param>
        /// <returns>The result of the execution of the method.</returns>
        public object Method(IDevice device, object arg1, object arg2)
        {
            bool loadedDefaults = false;

            // arg1 is the requested defaults code, and only LoadUs is told apart from the rest.
            // arg2 is cast without a check and must be a DefaultScope.
            if (arg1 is IEnum)
            {
                IEnum modeChange = arg1 as IEnum;
                DefaultScope scope = (DefaultScope)arg2;

                // Use ParameterMm00 object values instead of magic numbers
                // and reset the drive to restore the defaults.
                if (null != device.ValueProvider && device.ValueProvider is ICommsValueProvider)
                {
                    long changeDefaults;

                    // Any code other than LoadUs falls back to the standard defaults.
                    if (modeChange.Value == GT8PumpControl.LoadUs)
                    {
                        if (scope == DefaultScope.Instance)
                        {
                            changeDefaults = GT8PumpControl.LoadUsExceptOptions;
                            
                        }
                        else
                        {
                            changeDefaults = GT8PumpControl.LoadUs;
                        }
                    }
                    else
                    {
                        if (scope == DefaultScope.Instance)
                        {
                            changeDefaults = GT8PumpControl.LoadStandardExceptOptions;
                        }
                        else
                        {
                            changeDefaults = GT8PumpControl.LoadStandard;
                        }
                    }

                    // The reset is only attempted once the code has been accepted. A file or other
                    // provider returns false.
                    if (ValueStatus.OK == device.Menu(11).Parameter("ParameterMm00").SetValue(changeDefaults))
                    {
                        loadedDefaults = device.Reset();
                    }
                }
            }

            return loadedDefaults;
        }
        #endregion
    }
}
