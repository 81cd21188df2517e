/*
 * Chooses the motor alias class that matches a mechanical motor type and creates it for the given
 * drive.
 */
using FenveZa.Devices;
using FenveZa.Mechanical;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Parameters
{
    public class MotorAliasFactory
    {
        /// <summary>
        /// Returns null when there is no drive; any motor type without its own case gets the plain
        /// MotorAlias.
        /// </summary>
        public static MotorAlias? CreateMotorAlias(IDrive? drive, MechanicalDeviceType motorType)
        {
            if (drive is null)
            {
                return null;
            }

            switch (motorType)
            {
                case MechanicalDeviceType.AsynchronousMotors:
                    return new AsynchronousMotorAlias(drive);
                case MechanicalDeviceType.HybridProcessMotors:
                    return new HybridMotorAlias(drive);
                case MechanicalDeviceType.PMProcessMotors:
                    return new PermanentMagnetProcessMotorAlias(drive);
                case MechanicalDeviceType.PMServoMotors:
                    return new PermanentMagnetServoMotorAlias(drive);
                default:
                    return new MotorAlias(drive);
            }
        }
    }
}
