using FenveZa.Common.Devices;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Motors;
using FenveZa.Parameters;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Models
{
    public static partial class DriveModeAdvice
    {
        /// <summary>
        /// Array of motor types to check to see if the Drive is an elevator drive
        /// </summary>
        static readonly MechanicalDeviceType[] ElevatorMotorTypes = new[] {
            MechanicalDeviceType.PMProcessMotors,
            MechanicalDeviceType.PMServoMotors,
        };

        /// <summary>
        /// Set of Motor types which can work with the drive
        /// </summary>
        static readonly Dictionary<DriveModes, MechanicalDeviceType[]> ModeMotorCompatibilityMap = new Dictionary<DriveModes, MechanicalDeviceType[]> {
            { DriveModes.OpenLoop, new[] {
                MechanicalDeviceType.AsynchronousMotors, 
                MechanicalDeviceType.PMProcessMotors,
                MechanicalDeviceType.PMServoMotors }},
            { DriveModes.RfcA, new[] {
                MechanicalDeviceType.AsynchronousMotors,
                MechanicalDeviceType.PMProcessMotors }},
            { DriveModes.RfcS, new[] {
                MechanicalDeviceType.PMProcessMotors,
                MechanicalDeviceType.PMServoMotors }},
            { DriveModes.ClosedLoop, new[] {
                MechanicalDeviceType.AsynchronousMotors,
                MechanicalDeviceType.PMProcessMotors,
                MechanicalDeviceType.HybridProcessMotors }},
            { DriveModes.CTFlux, new MechanicalDeviceType[0] },
        };

        /// <summary>
        /// Keyed by drive rated voltage; each tuple is lower and upper motor voltage, e.g. a 400 V
        /// drive allows 330 to 690.
        /// </summary>
        private static readonly Dictionary<int, Tuple<int, int>> DriveMotorvoltageLimitsMap = new Dictionary<int, Tuple<int, int>>{  [200] = new Tuple<int, int>(0, 330),
                                                                                                                                                    [400] = new Tuple<int, int>(330, 690),
                                                                                                                                                    [575] = new Tuple<int, int>(690, 830) };

        /// <summary>
        /// Return the valid DriveModes based on the drive and Motor (if known). If the motor is null, the device's
        /// current mode value is the only valid value and the device may be non-desirable (Based on if the device is connected or not). If the device is not
        /// connected, the return value of this method should not be used for matching device settings.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="motor"></param>
        /// <returns>IEnumerable<DriveModes> of the valid modes for the drive/motor combination.</returns>

        public static IEnumerable<DriveModes> ValidModes(IDevice device, IMotor motor)
        {
            if (device == null)
            { return null; }
            // With no motor the drive's current mode is the only answer, whatever its value.
            if (motor == null)
            {
                return new List<DriveModes> { (DriveModes)device.Mode.Value };
            }

            // A drive in CTFlux keeps that mode regardless of motor.
            if (device.Mode.Value == (long) DriveModes.CTFlux)
            {
                // Return that the mode selection can't be changed
                return new List<DriveModes> { DriveModes.CTFlux };
            }

            List<DriveModes> validModes;
            if (motor.IsPermanentMagnet)
            {
                validModes = new List<DriveModes> { DriveModes.RfcS };
            }
            else
            {
                validModes = new List<DriveModes> { DriveModes.OpenLoop };
                // RfcA is offered only when the drive lists a mode whose value is 2.
                var rfcMode = device.Modes.FirstOrDefault(m => m.Value == 2);
                if (rfcMode != null)
                {
                    validModes.Add(DriveModes.RfcA);
                }
            }
            return validModes;
        }

        /// <summary>
        /// Return the valid DriveModes based on the drive and MotorTypes (if known)
        /// </summary>
        /// <param name="device"></param>
        /// <param name="motorType"></param>
        /// <returns></returns>

        public static IEnumerable<DriveModes> ValidModes(IDevice device, MechanicalDeviceType motorType)
        {
            if (device == null)
            { return null; }
            // Unknown motor type gives an empty list, unlike an incompatible type which gives a
            // list holding Unknown.
            if (motorType == MechanicalDeviceType.None)
            {
                return new List<DriveModes>();
            }

            if (device.Mode.Value == (long)DriveModes.CTFlux)
            {
                // Return that the mode selection can't be changed
                return new List<DriveModes> { DriveModes.CTFlux };
            }

            if (!CompatibleMotorTypes(device).Contains(motorType))
            {
                // Return that no mode looks to work with the current motor type
                return new List<DriveModes> { DriveModes.Unknown };
            }

            // Get valid modes for the motorType
            List<DriveModes> validModes = new List<DriveModes>();
            // Modes come out in the map's order; CTFlux never appears because its array is empty.
            foreach (var kvp in ModeMotorCompatibilityMap)
            {
                if (kvp.Value.Contains(motorType))
                {
                    validModes.Add(kvp.Key);
                }
            }

            return validModes;
        }

        /// <summary>
        /// Returns an array of MotorTypes which are compatible with the drive and a given mode
        /// </summary>
        /// <param name="device"></param>
        /// <param name="mode"></param>
        /// <returns></returns>

        public static IEnumerable<MechanicalDeviceType> CompatibleMotorTypes(IDevice device, DriveModes mode)
        {
            // Throws KeyNotFoundException for a mode with no entry in ModeMotorCompatibilityMap.
            return CompatibleMotorTypes(device).Where(motorType => ModeMotorCompatibilityMap[mode].Contains(motorType));
        }

        /// <summary>
        /// Returns the drive model's limit for motor voltage
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static int DriveMotorVoltageLowerLimit(IModel model)
                {
            var lowerBound = DriveModelVoltageLimits(model).Item1;
            return lowerBound;
                }

                /// <summary>
                /// Returns the drive model's limit for motor voltage
                /// </summary>
                /// <param name="model"></param>
                /// <returns></returns>
        public static int DriveMotorVoltageUpperLimit(IModel model)
                {
            var upperBound = DriveModelVoltageLimits(model).Item2;
            return upperBound;
        }

                private static Tuple<int, int> DriveModelVoltageLimits(IModel model)
                {
                    // A null model or an unlisted voltage leaves limit null, so both limits become
                    // 0.
                    DriveMotorvoltageLimitsMap.TryGetValue(model?.Voltage ?? 0, out Tuple<int, int> limit);
            return limit ?? new Tuple<int, int>(0, 0);
                }
    }
}
