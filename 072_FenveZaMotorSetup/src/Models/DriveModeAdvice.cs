/*
 * Lists the drive modes that can be offered for a device and motor pair. The list is narrowed by
 * the device's current mode and by whether the motor is a permanent-magnet type.
 */
using System.Collections.Generic;
using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Motors;

namespace FenveZa.MotorSetup.Models
{
    public static class DriveModeAdvice
    {
        public static IEnumerable<DriveModes> ValidModes(IDevice device, IMotor motor)
        {
            // A missing device gives null, not an empty list, so callers must check for it.
            if (device == null)
            {
                return null;
            }

            if (motor == null)
            {
                // Without a motor, only the device's current mode is offered; its long value is
                // cast through int to the enum.
                return new List<DriveModes> { (DriveModes)(int)device.Mode.Value };
            }

            if (device.Mode.Value == (long)DriveModes.User)
            {
                return new List<DriveModes> { DriveModes.User };
            }

            List<DriveModes> validModes;
            if (motor.IsPermanentMagnet)
            {
                validModes = new List<DriveModes>() { DriveModes.OpenLoopPmac };
            }
            else
            {
                validModes = new List<DriveModes>() { DriveModes.OpenLoop };
                // Open-loop RFC is added only when the device's own mode list contains it. A null
                // Modes list leaves just OpenLoop.
                var rfcAModeDriveMode = device.Modes?.FirstOrDefault(m => m.Value == (long)DriveModes.OpenLoopRfc);
                if (rfcAModeDriveMode != null)
                {
                    validModes.Add(DriveModes.OpenLoopRfc);
                }
            }

            return validModes;
        }
    }
}
