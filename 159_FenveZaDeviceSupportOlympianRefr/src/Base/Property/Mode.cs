/*
 * Keeps the list of parameters that the range calculations in the variable extensions read, such
 * as ControlMode, the reference clamps and the motor current ratings. One call registers or
 * unregisters all of them with ParameterMonitor. The property itself has no readable value and
 * rejects writes.
 */
namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Property
{
    using FenveZa.Devices;
    using FenveZa.Parameters;

    using NLog;

    [DevicePropertyMetadataAttributes("Mode", 3)]
    public class Mode : IDevicePropertyExtension
    {
        /// <summary>
        /// The same add flag goes to every MonitorParameter call, so one call either adds or
        /// removes the whole set.
        /// </summary>
        internal static void AddRemoveModeDependentParametersOnPoll(IDevice device, bool add)
        {
            var mode = device.Mode;

            // Extra mode dependent parameters
            ParameterMonitor.MonitorParameter(device, "MaxReferenceClamp", add, true);
            ParameterMonitor.MonitorParameter(device, "MinReferenceClamp", add, true);
            // NegReferenceClampEnable and BipolarReferenceEnable, together with the two reference
            // clamps, are read by the Reference and Motor1MinimumClamp ranges.
            ParameterMonitor.MonitorParameter(device, "NegReferenceClampEnable", add, true);
            ParameterMonitor.MonitorParameter(device, "BipolarReferenceEnable", add, true);
            ParameterMonitor.MonitorParameter(device, "RampRateUnits", add, true);

            // User torque current
            ParameterMonitor.MonitorParameter(device, "UserCurrentMaxScale", add, true);

            // Motor current limit
            ParameterMonitor.MonitorParameter(device, "MaxRatedCurrent", add, true);
            // RatedCurrent and the lines below it, through ControlMode, are the inputs
            // Motor1CurrentLimit needs before it computes a maximum instead of falling back to
            // 1000.
            ParameterMonitor.MonitorParameter(device, "RatedCurrent", add, true);
            ParameterMonitor.MonitorParameter(device, "FullScaleCurrentKc", add, true);
            ParameterMonitor.MonitorParameter(device, "MaxHeavyDutyRating", add, true);
            ParameterMonitor.MonitorParameter(device, "RatedPowerFactor", add, true);
            ParameterMonitor.MonitorParameter(device, "ControlMode", add, true);

            // Dio01Mode is the only parameter registered with arguments beyond add and true.
            ParameterMonitor.MonitorParameter(device, "Dio01Mode", add, true, false, true);
        }

        public object GetProperty(IDevice device)
        {
            return null;
        }

        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            return false;
        }
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
    }
}
