/*
 * Restores an elevator drive's parameter defaults over a comms link. It picks one of four load
 * commands from the requested default set and scope, writes it to menu 1's ParameterMm00, and
 * resets the device only if that write reports Ok. It returns true only when the reset succeeds.
 */
using FenveZa.DatabaseClient;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Properties;
using FenveZa.Parameters;
using FenveZa.Menus;
using FenveZa.Parameters.Values;

namespace FenveZa.Database.ElevatorPlugins.Method
{
    /// <summary>
    /// Plug-In Number 000.005
    /// </summary>
    [DeviceMethodMetadataAttributes("Default")]
    public class Default : IDeviceMethodExtension
	{
        public object Method(IDevice device, object arg1, object arg2)
        {
            bool success = false;

            if (arg1 is IEnum)
            {
                IEnum enumMode = arg1 as IEnum;
                // arg2 is unboxed straight to DefaultScope, so callers must always pass one when
                // arg1 is an IEnum.
                DefaultScope scope = (DefaultScope)arg2;

                if (device.ValueProvider != null && device.ValueProvider is ICommsValueProvider)
                {
                    long loadType;

                    // Any enum value other than LoadUs falls through to the standard set.
                    if (enumMode.Value == GT8ElevatorControl.LoadUs) 
                    {
                        if (scope == DefaultScope.ExceptOptions)
                            loadType = GT8ElevatorControl.LoadUsExceptOptions;
                        else
                            loadType = GT8ElevatorControl.LoadUs;
                    }
                    else 
                    {
                        if (scope == DefaultScope.ExceptOptions)
                            loadType = GT8ElevatorControl.LoadStandardExceptOptions;
                        else
                            loadType = GT8ElevatorControl.LoadStandard;
                    }

                    if (device.Menu(1).Parameter("ParameterMm00").SetValue((PValue)loadType) == ValueStatus.Ok) 
                    {
                        // Reset runs only after the command is accepted, so a rejected write never
                        // restarts the device.
                        success = device.Reset();
                    }
                }
            }

            return success;
        }
    }
}
