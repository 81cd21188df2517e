using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.Mechanical;
using NLog;
using System;
using System.ComponentModel.Composition;
using System.Linq;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Models
{
    /// <summary>
    /// Provides advice on LANTERIX and Commander drive functions.
    /// </summary>
    public static class DriveProductGroupAdvice
    {
        /// <summary>
        /// Set of product IDs for the Unified Drives (LANTERIX)
        /// </summary>
        static readonly int[] LanterixDrives = new[] { // Product Number 7 is for Mentor Onyx Surface Winder
                                                   50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63, 64, 65, 66, 67, 68, 7 };

        /// <summary>
        /// Set of product IDs for the Commander Drives
        /// </summary>
        static readonly int[] CommanderDrives = new[] { 264, // Comander SK
                                               265, 771, 769, // Commander SL
                                               513, 514, 515 // Commander SE
        };

        /// <summary>
        /// Product IDs checked by IsElevatorDrive.
        /// </summary>
        static readonly int[] ElevatorDrives = new[] { 8, 9 };

        static readonly int[] IntegratedCommanderDrives = new[] {
            267, // Commander SKi
            266, // Commander SLi
        };

        /// <summary>
        /// Product IDs checked by IsOpenLoopOnlyDrive.
        /// </summary>
        static readonly int[] OpenLoopOnlyDrives = new[] { // Commander SL Universal Innovation
                                                  5, 10, 11
                                                };

        // Product Id of gt8 Universal Innovation Range with limited I/O
        static readonly int[] ReducedIoGT8Drives = new[] {
                                                     31, 32, 27, 28
                                                    };

        /// <summary>
        /// Determine if the Drive is an integrated Commander (SKi or SLi)
        /// </summary>
        /// <param name="classifier">The classifier.</param>
        /// <returns>True if the drive is an integrated Commander drive, false if the drive is not an integrated Commander drive</returns>
        public static bool IsIntegratedCommanderDrive(IClassifier classifier)
        {
            // Each check only tests membership of the classifier's product in one list; a product
            // may sit in several lists.
            return Products.IsOneOf(classifier, IntegratedCommanderDrives);
        }

        /// <summary>
        /// Determine if the Drive is a Unified (LANTERIX)
        /// </summary>
        /// <param name="classifier">The classifier.</param>
        /// <returns>True if the drive is a LANTERIX drive, false if the drive is not a LANTERIX drive</returns>
        public static bool IsLanterixDrive(IClassifier classifier)
        {
            return Products.IsOneOf(classifier, LanterixDrives);
        }

        /// <summary>
        /// Determine if the Drive is a Commander
        /// </summary>
        /// <param name="classifier">The classifier.</param>
        /// <returns>True if the drive is a Commander drive, false if the drive is not a Commander drive</returns>
        public static bool IsCommanderDrive(IClassifier classifier)
        {
            return Products.IsOneOf(classifier, CommanderDrives);
        }

        /// <summary>
        /// Determine if the Drive is an elevator drive
        /// </summary>
        /// <param name="classifier">The classifier.</param>
        /// <returns>True if the drive is an elevator drive, false if the drive is not a elevator drive</returns>
        public static bool IsElevatorDrive(IClassifier classifier)
        {
            return Products.IsOneOf(classifier, ElevatorDrives);
        }

        /// <summary>
        /// Determine if the Drive is an Open loop only drive (i.e. Commander SK, SL (US) or Modular Starter)
        /// </summary>
        /// <param name="classifier">The classifier.</param>
        /// <returns>True if the drive is an Open loop only, false if the drive is not a Open loop only drive</returns>
        public static bool IsOpenLoopOnlyDrive(IClassifier classifier)
        {
            return Products.IsOneOf(classifier, OpenLoopOnlyDrives);
        }

        /// <summary>
        /// Determine if the Drive is from the Big 8 with limited I/O
        /// </summary>
        /// <param name="classifier">The classifier.</param>
        /// <returns>True if the drive is from the limited I/O Big 8, false if the drive is not</returns>
        public static bool IsReducedIoGT8Drive(IClassifier classifier)
        {
            return Products.IsOneOf(classifier, ReducedIoGT8Drives);
        }
    }
}
