using System.Collections.Generic;
using System.Windows.Controls;
using FenveZa.Devices;
using FenveZa.Setup.Monitoring;

namespace FenveZa.Setup.Services.Devices.Monitors
{
    /// <summary>
    /// The monitors of one device. The parameter monitors the user pinned are saved in the device's
    /// settings and loaded back; without saved ones, the drive mode's default monitors are set up.
    /// </summary>
    public class DeviceMonitorCollection : MonitorCollection
    {
        /// <summary>
        /// The parameters each drive mode monitors by default, by mode value (chosen: the tree gives
        /// none). Every mode also gets the trip and under-voltage monitors.
        /// </summary>
        private static readonly IDictionary<long, string[]> ModeParameters = new Dictionary<long, string[]>
        {
            { 1, new string[0] },
        };

        private static readonly string[] ClosedLoopParameters = { "SpeedFeedback" };

        public DeviceMonitorCollection(IDevice device)
        {
            Device = device;
        }

        public IDevice Device { get; }

        public override bool Save() => this.SaveParameters(Device);

        /// <summary>
        /// Adds the parameter monitors saved for the device; false when none were saved or they could
        /// not be read.
        /// </summary>
        public bool LoadPrevious() => this.LoadParameters(Device);

        /// <summary>
        /// Adds the default monitors of the device's drive mode: the trip and under-voltage monitors on
        /// the left, the mode's parameters on the right.
        /// </summary>
        public void SetupForMode()
        {
            Add(new DriveTripMonitor(Device) { Dock = Dock.Left });
            Add(new DriveUnderVoltageMonitor(Device) { Dock = Dock.Left });

            long mode = Device.Mode?.Value ?? 0;
            if (!ModeParameters.TryGetValue(mode, out var names))
            {
                names = ClosedLoopParameters;
            }

            foreach (string name in names)
            {
                var parameter = Device.Parameter(name);
                if (parameter != null)
                {
                    Add(new ParameterMonitor(parameter) { Dock = Dock.Right });
                }
            }
        }
    }
}
