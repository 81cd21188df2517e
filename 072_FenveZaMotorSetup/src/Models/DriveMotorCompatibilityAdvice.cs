/*
 * Works out which motor types a drive can run and the motor voltage range for a drive model. Motor
 * types come first from the drive's product group and its supported modes, and can then be
 * narrowed by a fixed mode-to-type table. Voltage limits are looked up by the model's voltage
 * class, and an unknown class gives (0, 0).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Motors;

namespace FenveZa.MotorSetup.Models
{
    public static class DriveMotorCompatibilityAdvice
    {
        /// <summary>
        /// Elevator drives are offered only these two types. Neither appears in
        /// ModeMotorCompatibilityMap, so the mode-filtered overload returns an empty sequence for
        /// an elevator drive.
        /// </summary>
        private static readonly MechanicalDeviceType[] ElevatorMotorTypes =
        {
            MechanicalDeviceType.ElevatorMotors,
            MechanicalDeviceType.ElevatorMotorsNA,
        };

        /// <summary>
        /// The motor types allowed in each mode. Only OpenLoop is limited to asynchronous motors;
        /// the other three keys allow the same four types.
        /// </summary>
        private static readonly Dictionary<DriveModes, MechanicalDeviceType[]> ModeMotorCompatibilityMap = new Dictionary<DriveModes, MechanicalDeviceType[]>
        {
            {
                DriveModes.OpenLoop, new[]
                {
                    MechanicalDeviceType.AsynchronousMotors
                }
            },
            {
                DriveModes.OpenLoopRfc, new[]
                {
                    MechanicalDeviceType.AsynchronousMotors,
                    MechanicalDeviceType.PMProcessMotors,
                    MechanicalDeviceType.PMServoMotors,
                    MechanicalDeviceType.HybridProcessMotors
                }
            },
            {
                DriveModes.OpenLoopPmac, new[]
                {
                    MechanicalDeviceType.AsynchronousMotors,
                    MechanicalDeviceType.PMProcessMotors,
                    MechanicalDeviceType.PMServoMotors,
                    MechanicalDeviceType.HybridProcessMotors
                }
            },
            {
                DriveModes.User, new[]
                {
                    MechanicalDeviceType.AsynchronousMotors,
                    MechanicalDeviceType.PMProcessMotors,
                    MechanicalDeviceType.PMServoMotors,
                    MechanicalDeviceType.HybridProcessMotors
                }
            }
        };

        /// <summary>
        /// Maps a voltage class to (lower, upper) motor voltage limits, read back as Item1 and
        /// Item2.
        /// </summary>
        private static readonly Dictionary<int, Tuple<int, int>> DriveMotorvoltageLimitsMap = new Dictionary
            <int, Tuple<int, int>>
                {
                    { DriveModelAdvice.VoltageClassLow, new Tuple<int, int>(50, 850) },
                    { DriveModelAdvice.VoltageClassMedium, new Tuple<int, int>(50, 850) },
                    { DriveModelAdvice.VoltageClassHigh, new Tuple<int, int>(50, 850) },
                    { DriveModelAdvice.VoltageClassLvdc, new Tuple<int, int>(50, 800) },
                    { DriveModelAdvice.VoltageClassHvdc, new Tuple<int, int>(50, 1200) }
                };

        public static IEnumerable<MechanicalDeviceType> CompatibleMotorTypes(IDevice device)
        {
            var motorTypes = new List<MechanicalDeviceType>();

            // Elevator drives skip the mode check entirely.
            if (DriveProductGroupAdvice.IsElevatorDrive(device.Classifier))
            {
                motorTypes.AddRange(ElevatorMotorTypes);
            }
            else
            {
                motorTypes.Add(MechanicalDeviceType.AsynchronousMotors);

                var rfcDriveModes = new[] { DriveModes.OpenLoopPmac, DriveModes.User };
                // Permanent-magnet and hybrid types are added when any mode in the device's list
                // is OpenLoopPmac or User. A null Modes list compares as not true and leaves only
                // asynchronous motors.
                if (device.Modes?.Any(m => rfcDriveModes.Contains((DriveModes)(int)m.Value)) == true)
                {
                    motorTypes.Add(MechanicalDeviceType.PMProcessMotors);
                    motorTypes.Add(MechanicalDeviceType.PMServoMotors);
                    motorTypes.Add(MechanicalDeviceType.HybridProcessMotors);
                }
            }

            return motorTypes;
        }

        public static IEnumerable<MechanicalDeviceType> CompatibleMotorTypes(IDevice device, DriveModes mode)
        {
            // Intersects the device's types with the map entry for the mode and keeps the device's
            // order. The mode must be a key of the map, or the indexer throws
            // KeyNotFoundException. Example: a non-elevator drive that lists only OpenLoop, with
            // mode OpenLoop, yields just AsynchronousMotors.
            return CompatibleMotorTypes(device).Where(motorType => ModeMotorCompatibilityMap[mode].Contains(motorType));
        }

        public static int DriveMotorVoltageLowerLimit(IModel model)
        {
            return DriveModelVoltageLimits(model).Item1;
        }

        public static int DriveMotorVoltageUpperLimit(IModel model)
        {
            return DriveModelVoltageLimits(model).Item2;
        }

        private static Tuple<int, int> DriveModelVoltageLimits(IModel model)
        {
            Tuple<int, int> voltageLimits;

            // A null model is looked up under key 0. Any miss leaves voltageLimits null, which is
            // then replaced by (0, 0). A model whose voltage equals VoltageClassHvdc gets limits
            // of 50 and 1200.
            DriveMotorvoltageLimitsMap.TryGetValue(model?.Voltage ?? 0, out voltageLimits);

            return voltageLimits ?? new Tuple<int, int>(0, 0);
        }
    }
}
