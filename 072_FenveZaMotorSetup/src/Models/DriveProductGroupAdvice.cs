/*
 * Sorts drives into product groups by checking the device classifier against fixed tables of
 * numeric identifiers, one table per group, through the classifier's IsOneOf.
 */
using FenveZa.Devices;

namespace FenveZa.MotorSetup.Models
{
    public static class DriveProductGroupAdvice
    {
        /// <summary>
        /// No value appears in more than one of these four tables.
        /// </summary>
        private static readonly int[] LanterixDrives =
        {
            50, 51, 52, 53, 54, 55, 56, 57, 58, 59,
            60, 61, 62, 63, 64, 65, 66, 67, 68, 7,
        };
        private static readonly int[] CommanderDrives =
        {
            267,
            266,
        };

        private static readonly int[] ElevatorDrives =
        {
            8,
            9,
        };

        private static readonly int[] OpenLoopOnlyDrives =
        {
            5,
            10,
            11,
        };

        public static bool IsLanterixDrive(IClassifier classifier)
        {
            return classifier.IsOneOf(LanterixDrives);
        }

        public static bool IsCommanderDrive(IClassifier classifier)
        {
            return classifier.IsOneOf(CommanderDrives);
        }

        public static bool IsElevatorDrive(IClassifier classifier)
        {
            // DriveMotorCompatibilityAdvice uses this to limit a drive to the two elevator motor
            // types.
            return classifier.IsOneOf(ElevatorDrives);
        }

        public static bool IsOpenLoopOnlyDrive(IClassifier classifier)
        {
            // Each check passes its own table to IsOneOf and keeps no state between calls.
            return classifier.IsOneOf(OpenLoopOnlyDrives);
        }
    }
}
