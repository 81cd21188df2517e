using FenveZa.Devices;
using FenveZa.Parameters.Values;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Method
{
    /// =============================================================================
    /// Set to the default
    /// =============================================================================
    /// <summary>
    /// Plugin <c>Base.Method.Default</c>
    /// </summary>
    [DeviceMethodMetadataAttributes("Default", 1)]
    public class Default : IDeviceMethodExtension
    {
        /// <summary>
        /// Default
        /// </summary>
        public object Method(IDevice device, object arg1, object arg2)
        {
            var status = false;
            // arg1 picks the defaults set: LoadUs selects US defaults and any other value selects
            // standard ones. arg2 must be a boxed DefaultScope, as the cast throws otherwise.
            if (arg1 is FenveZa.Parameters.IEnum newModeEnum)
            {
                var scope = (DefaultScope) arg2;

                // Only carry this function out if the comms valueprovider
                if (device.ValueProvider != null && device.ValueProvider is ICommsValueProvider)
                {
                    // The first argument selects US or standard defaults, the second argument
                    // selects whether the job properties are preserved.
                    long load;
                    if (newModeEnum.Value == OlympianControl.LoadUs)
                    {
                        // Preserving job properties swaps in the matching "except options"
                        // command.
                        load =
                            (scope == DefaultScope.PreserveJobProperties)
                                ? OlympianControl.LoadUsExceptOptions
                                : OlympianControl.LoadUs;
                    }
                    else
                    {
                        load =
                            (scope == DefaultScope.PreserveJobProperties)
                                ? OlympianControl.LoadStandardExceptOptions
                                : OlympianControl.LoadStandard;
                    }

                    // Write the COMMS command
                    var resultCode = device.Menu(11).Parameter("ParameterMm00")
                            .SetValue(load);
                    // The drive is reset only after the command write returns ValueOk. A failed
                    // write or a non-comms provider returns false without a reset.
                    if (resultCode == ValueStatus.ValueOk)
                    {
                        status = device.Reset();
                    }
                }

            }
            return status;
        }
    }
}
