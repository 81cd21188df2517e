/*
 * Base factory for the motor tool. It holds the GUID shared by every motor variant and decides per
 * device whether the motor tool applies, by checking the device classifier against several product
 * lists and one product family. Subclasses only choose which MotorToolInfo to build and where it
 * is parented.
 */
using System;
using FenveZa.Devices;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Motor
{
    public abstract class MotorToolFactory : ToolFactory
    {
        /// <summary>
        /// Also returned by MotorToolInfo.Guid, so the drive-setup and standalone variants share
        /// one identity.
        /// </summary>
        public static Guid MotorGuid { get; } = new Guid("{B8313CF4-59B5-4F03-BD17-E3F4248DBF8B}");

        /// <summary>
        /// Product ids checked by Products.IsOneOf in IsToolSupported; order does not matter.
        /// </summary>
        private static int[] UnsupportedProducts { get; } = new[]
                                                         {
                                                             23,
                                                             10,
                                                             267,
                                                             266,
                                                             11,
                                                             259,
                                                             260,
                                                             261,
                                                             262,
                                                         };

        protected MotorToolFactory() : base(MotorGuid)
        {
        }

        /// <summary>
        /// Returns false when the device's classifier matches the local product list, the elevator
        /// or LANTERIX drive lists, or product family 2. Every other device gets the motor tool.
        /// </summary>
        public override bool IsToolSupported(IDevice device)
        {
            // The checks run left to right and stop at the first match. device is dereferenced
            // without a null check, so a null device throws NullReferenceException.
            if (Products.IsOneOf(device.Classifier, UnsupportedProducts) ||
                Products.IsOneOf(device.Classifier, Products.ElevatorDrives) ||
                Products.IsOneOf(device.Classifier, Products.LanterixDrives) ||
                Products.IsFamily(device.Classifier, 2))
            {
                return false;
            }

            return true;
        }
    }
}
