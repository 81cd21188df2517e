/*
 * Loads a default parameter set into a drive reached through a comms value provider, then resets
 * it. The first argument picks between the LoadUs and standard codes, and the second picks the
 * except-options variant of that code. The chosen code is written to ParameterMm00 in menu 11, and
 * the reset runs only if that write returns Ok. Mode.SetProperty picks its code the same way from
 * the ChangeMode codes.
 */
using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Database.GT8Plugins.Method
{
    /// <summary>
    /// Method extension for 'Default' device method - Method.
    /// </summary>
    [DeviceMethodMetadataAttributes(MethodNames.Default)]
    public class Default
        : IDeviceMethodExtension
    {
        /// <summary>
        /// Loads the default configuration of the drive.
        /// </summary>
        public object Method(IDevice device, object arg1, object arg2)
        {
            bool result = false;

            // Load the default values into parameter settings in the device.
            if (arg1 is IEnum)
            {
                IEnum mode = arg1 as IEnum;
                // arg2 is unboxed to DefaultScope without a check or catch, so any other value
                // here throws out of this method.
                DefaultScope defaultScope = (DefaultScope)arg2;

                if (device.ValueProvider != null && device.ValueProvider is ICommsValueProvider)
                {
                    long loadType;
                    // Any mode value other than GT8Control.LoadUs selects the standard codes.
                    if (mode.Value == GT8Control.LoadUs)
                    {
                        loadType = (defaultScope == DefaultScope.ExceptOptions) ? GT8Control.LoadUsExceptOptions : GT8Control.LoadUs;
                    }
                    else
                    {
                        loadType = (defaultScope == DefaultScope.ExceptOptions) ? GT8Control.LoadStandardExceptOptions : GT8Control.LoadStandard;
                    }

                    if (device.Menu(11).Parameter("ParameterMm00").SetValue(loadType) == ValueStatus.Ok)
                    {
                        // Reset the device.
                        result = device.Reset();
                    }
                }
            }

            return result;
        }
    }
}
