/*
 * Changes the drive's operating mode by writing the requested mode value to "UserDriveMode" in
 * menu 11. First it clears PendingRegion and removes the current mode's parameters from
 * monitoring. What happens next depends on the device's value provider. On a comms provider, the
 * new region and scope are stored in PendingRegion, the device is reset after a successful write,
 * and the call then blocks for two seconds. On a file provider, only the write status decides the
 * result. On any other provider, the write result is ignored and the call reports success.
 * AddRemoveModeDependentParametersOnPoll is shared with other code through its internal static
 * access.
 */
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using System.Threading;

namespace FenveZa.DeviceSupport.Olympian.Plugins.Base.Property
{
    /// =============================================================================
    /// Property plugin
    /// =============================================================================
    /// <summary>
    /// Plugin <c>Base.Property.Mode</c>
    /// </summary>
    [DevicePropertyMetadataAttributes("Mode", 1)]
    public class Mode : IDevicePropertyExtension
    {
        /// <summary>
        /// Property
        /// </summary>
        public object GetProperty(IDevice device)
        {
            // The mode cannot be read through this property; the getter always returns null.
            return null;
        }

        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            var status = false;
            // Both arg1 and arg2 must be IEnum. Otherwise nothing is cleared or written and false
            // is returned.
            if (arg1 is IEnum && arg2 is IEnum)
            {
                var mode = arg1 as IEnum;
                var newRegionMetaData = arg2 as IEnum;
                // arg3 is cast without a type check, so a caller must pass a DefaultScope here.
                var scope = (DefaultScope) arg3;
                
                // Remove the parameter monitor to ensure it does not monitor parameters for two modes at the same time
                PendingRegion.Region = null;
                // These clears run for every provider, so a file or other provider leaves
                // PendingRegion empty after the call.
                PendingRegion.Scope = default(DefaultScope);
                // This runs before the new mode is written, so it acts on the mode the device
                // reports before the change.
                AddRemoveModeDependentParametersOnPoll(device, false);
                
                if (device.ValueProvider is ICommsValueProvider commsValueProvider)
                {
                    // Store the new region and scope for the update to the mode dependent metadata
                    PendingRegion.Region = newRegionMetaData;
                    PendingRegion.Scope = scope;

                    var method = device.Menu(11)
                        .Parameter("UserDriveMode")
                        .SetValue(mode.Value);
                    
                    // If the write fails, no reset is done and false is returned, but
                    // PendingRegion keeps the new region and scope.
                    if (method == ValueStatus.ValueOk)
                    {
                        status = device.Reset();
                    }
                    
                    // The two-second sleep blocks the calling thread whether or not the write and
                    // reset succeeded.
                    Thread.Sleep(2000);
                }
                else if (device.ValueProvider is IFileValueProvider fileValueProvider)
                {
                    // A file provider is not reset and does not wait; the result is just whether
                    // the write status is OK.
                    status = PValue.IsValueStatusOk(
                        device.Menu(11).Parameter("UserDriveMode")
                            .SetValue(mode.Value));
                }
                else
                {
                    // This branch also covers a null ValueProvider. The write status is ignored,
                    // so true is returned even if the write fails.
                    device.Menu(11).Parameter("UserDriveMode").SetValue(mode.Value);
                    status = true;
                }
            }
            return status;
        }

        /// <summary>
        /// Adds or removes all of the parameters on the Mode device so that only the parameters
        /// for the current Mode are monitored
        /// </summary>
        /// <param name="device">Current device</param>
        /// <param name="add">true to add the parameters, false to remove it.</param>
        internal static void AddRemoveModeDependentParametersOnPoll(IDevice device, bool add)
        {
            // Open-loop and RFC-A use the same twenty parameters. For any other mode, nothing is
            // added or removed.
            var modeEnum = device.Mode;
            if (modeEnum.Value == OlympianMode.OpenLoop)
            {
                // With add true each parameter is registered with ParameterMonitor, and with add
                // false it is removed; the call order follows the list.
                ParameterMonitor.MonitorParameter(device, "MaxReferenceClamp", add);
                ParameterMonitor.MonitorParameter(device, "MinReferenceClamp", add);
                ParameterMonitor.MonitorParameter(device, "NegReferenceClampEnable", add);
                ParameterMonitor.MonitorParameter(device, "BipolarReferenceEnable", add);
                ParameterMonitor.MonitorParameter(device, "RampRateUnits", add);
                ParameterMonitor.MonitorParameter(device, "UserCurrentMaxScale", add);
                ParameterMonitor.MonitorParameter(device, "SelectMotor2Parameters", add);
                ParameterMonitor.MonitorParameter(device, "MaxRatedCurrent", add);
                ParameterMonitor.MonitorParameter(device, "MaxHeavyDutyRating", add);
                ParameterMonitor.MonitorParameter(device, "FullScaleCurrentKc", add);
                ParameterMonitor.MonitorParameter(device, "RatedCurrent", add);
                ParameterMonitor.MonitorParameter(device, "RatedPowerFactor", add);
                ParameterMonitor.MonitorParameter(device, "MotorCurrentLimit", add);
                ParameterMonitor.MonitorParameter(device, "M2MotorCurrentLimit", add);
                ParameterMonitor.MonitorParameter(device, "M2RatedCurrent", add);
                ParameterMonitor.MonitorParameter(device, "M2RatedPowerFactor", add);
                ParameterMonitor.MonitorParameter(device, "M2MaxReferenceClamp", add);
                ParameterMonitor.MonitorParameter(device, "M2MinReferenceClamp", add);
                // Only the two Dio mode parameters pass lazyCacheOverride: true.
                ParameterMonitor.MonitorParameter(device, "Dio01Mode", add,
                    lazyCacheOverride: true);
                ParameterMonitor.MonitorParameter(device, "Dio02Mode", add,
                    lazyCacheOverride: true);
            }
            else if (modeEnum.Value == OlympianMode.RfcA)
            {
                // This list matches the open-loop branch, so a change to one list usually has to
                // be made in the other.
                ParameterMonitor.MonitorParameter(device, "MaxReferenceClamp", add);
                ParameterMonitor.MonitorParameter(device, "MinReferenceClamp", add);
                ParameterMonitor.MonitorParameter(device, "NegReferenceClampEnable", add);
                ParameterMonitor.MonitorParameter(device, "BipolarReferenceEnable", add);
                ParameterMonitor.MonitorParameter(device, "RampRateUnits", add);
                ParameterMonitor.MonitorParameter(device, "UserCurrentMaxScale", add);
                ParameterMonitor.MonitorParameter(device, "SelectMotor2Parameters", add);
                ParameterMonitor.MonitorParameter(device, "MaxRatedCurrent", add);
                ParameterMonitor.MonitorParameter(device, "MaxHeavyDutyRating", add);
                ParameterMonitor.MonitorParameter(device, "FullScaleCurrentKc", add);
                ParameterMonitor.MonitorParameter(device, "RatedCurrent", add);
                ParameterMonitor.MonitorParameter(device, "RatedPowerFactor", add);
                ParameterMonitor.MonitorParameter(device, "MotorCurrentLimit", add);
                ParameterMonitor.MonitorParameter(device, "M2MotorCurrentLimit", add);
                ParameterMonitor.MonitorParameter(device, "M2RatedCurrent", add);
                ParameterMonitor.MonitorParameter(device, "M2RatedPowerFactor", add);
                ParameterMonitor.MonitorParameter(device, "M2MaxReferenceClamp", add);
                ParameterMonitor.MonitorParameter(device, "M2MinReferenceClamp", add);
                ParameterMonitor.MonitorParameter(device, "Dio01Mode", add,
                    lazyCacheOverride: true);
                ParameterMonitor.MonitorParameter(device, "Dio02Mode", add,
                    lazyCacheOverride: true);
            }
        }
    }
}
