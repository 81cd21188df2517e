using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.DeviceSupport.Helium.Plugins.Base.Property
{
    [DevicePropertyMetadataAttributes("Mode", 2)]
    public class Mode : IDevicePropertyExtension
    {
        /// <summary>
        /// Obtain the mode; not provided by this plugin.
        /// </summary>
        /// <param name="device"> The current device.</param>
        /// <returns> Returns null.</returns>
        public object GetProperty(IDevice device)
        {
            // Null means this plugin supplies no mode value.
            return null;
        }

        /// <summary>
        /// Currently not defined, returns FALSE (set to RO).
        /// </summary>
        /// <param name="device"> The current device instance. </param>
        /// <param name="arg1"> Not used in this method. </param>
        /// <param name="arg2"> Not used in this method. </param>
        /// <param name="arg3"> Not used in this method. </param>
        /// <returns> Returns false. </returns>
        public bool SetProperty(IDevice device, object arg1, object arg2, object arg3)
        {
            bool returnValue = false;

            return returnValue;
        }

        /// <summary>
        /// Call the plugin whenever the value in mode changes so that we can work out whether certain devices parameters are still relevant.
        /// If they are not we no longer need to monitor them otherwise we could have a performance issue.
        /// </summary>
        /// <param name="device"> Current device whose parameters are of interest to us.</param>
        /// <param name="add"> True to start monitoring, FALSE to stop.</param>
        internal static void AddRemoveModeDependentParametersOnPoll(IDevice device, bool add)
        {
            // device.Mode must be an IEnum, or this cast throws. In any mode other than open loop
            // the call does nothing, whether adding or removing.
            if (device.Mode.Value == HeliumMode.OpenLoop)
            {
                // All three raise only the variable min/max event. MaxReferenceClamp feeds the
                // frequency range and RatedPowerFactor the motor and torque current ranges.
                ParameterMonitor.MonitorParameter(device, "MaxReferenceClamp", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "RatedPowerFactor", add, true, false, false);
                ParameterMonitor.MonitorParameter(device, "RatedCurrent", add, true, false, false);
            }
        }
    }
}
