using System;
using FenveZa.Devices;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Solutions.SolarPump
{
    /// <summary>
    /// Factory class for SolarPump
    /// </summary>
    internal class SolarPumpToolFactory : ToolFactory, IDriveSetupToolFactory
    {
        /// <inheritdoc/>
        internal static Guid SolarPumpToolGuid = new Guid("{EC3D4797-EF2C-41FD-99EF-BBF62436DC12}");

        /// <summary>
        /// Default ProductId's for the product
        /// </summary>
        private static int[] SupportedDevices { get; } = new int[]
        {
            264, 265, 771, 5, 1, 2
        };

        /// <inheritdoc/>
        public override Guid ParentFactoryGuid => SolutionsToolFactory.SolutionsToolFactoryGuid;

        /// <summary>
        /// Factory constructor
        /// </summary>
        public SolarPumpToolFactory() : base(SolarPumpToolGuid)
        {
        }

        /// <summary>
        /// Determines whether the provided device is supported
        /// </summary>
        /// <param name="device">Device to make the check</param>
        /// <returns>True if the device is in the device supported list</returns>
        public override bool IsToolSupported(IDevice device)
        {
            // A null device, or one without a classifier, is unsupported. Otherwise support
            // depends on the classifier matching one of the SupportedDevices product ids.
            var classifier = device?.Classifier;
            return classifier != null && Products.IsOneOf(classifier, SupportedDevices);
        }

        /// <summary>
        /// Creates the SolarPump ToolInfo
        /// </summary>
        /// <param name="device">Workspace drive</param>
        /// <returns>A new instance of SolarPump ToolInfo</returns>
        public override IToolInfo CreateToolInfo(IWorkspaceDrive device)
        {
            // This node sits under Solutions and is one of the children that make the Solutions
            // node visible.
            return new SolarPumpToolInfo(device);
        }
    }
}
