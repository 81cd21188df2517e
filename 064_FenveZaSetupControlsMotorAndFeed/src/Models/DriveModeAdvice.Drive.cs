using System.Collections.Generic;
using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.Mechanical;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Models
{
    public static partial class DriveModeAdvice
    {
        /// <summary>
        /// The motor types a drive can run: an elevator drive its elevator types; any other drive the types of
        /// every mode it offers (its current mode when it lists none), in the compatibility map's order.
        /// </summary>
        public static IEnumerable<MechanicalDeviceType> CompatibleMotorTypes(IDevice device)
        {
            if (DriveProductGroupAdvice.IsElevatorDrive(device.Classifier))
            {
                return ElevatorMotorTypes;
            }

            var modes = (device.Modes ?? Enumerable.Empty<IMode>()).Select(m => (DriveModes)(int)m.Value).ToList();
            if (modes.Count == 0 && device.Mode != null)
            {
                modes.Add((DriveModes)(int)device.Mode.Value);
            }

            return ModeMotorCompatibilityMap.Where(kvp => modes.Contains(kvp.Key)).SelectMany(kvp => kvp.Value).Distinct().ToList();
        }

        /// <summary>
        /// True when the drive's mode uses position feedback (the closed-loop modes).
        /// </summary>
        public static bool SupportsFeedback(IDevice device)
        {
            if (device?.Mode == null)
            {
                return false;
            }

            var mode = (DriveModes)(int)device.Mode.Value;
            return mode == DriveModes.RfcA || mode == DriveModes.RfcS || mode == DriveModes.ClosedLoop;
        }
    }
}
