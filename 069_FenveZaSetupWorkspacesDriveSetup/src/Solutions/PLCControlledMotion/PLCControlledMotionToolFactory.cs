using System;
using FenveZa.Devices;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Solutions.PLCControlledMotion
{
    /// <summary>
    /// Factory class for PLCControlledMotion
    /// </summary>
    internal class PLCControlledMotionToolFactory : ToolFactory, IDriveSetupToolFactory
    {

        /// <inheritdoc/>
        internal static Guid PLCControlledMotionToolGuid = new Guid("{0075BC8B-5CAF-4D24-9F56-62F75219B83E}");

        /// <summary>
        /// Default ProductId's for the product
        /// </summary>
        private static int[] SupportedDevices { get; } = new int[]
        {
            259, 260, 261, 262, 5, 1, 2, 3, 24, 25, 26, 17, 16, 15, 18, 263,
            12, 13, 14, 277, 278, 264, 265, 267, 266
        };

        /// <inheritdoc/>
        public override Guid ParentFactoryGuid => SolutionsToolFactory.SolutionsToolFactoryGuid;

        /// <summary>
        /// Factory constructor
        /// </summary>
        public PLCControlledMotionToolFactory() : base(PLCControlledMotionToolGuid)
        {
        }

        /// <summary>
        /// Determines whether the provided device is supported
        /// </summary>
        /// <param name="device">Device to make the check</param>
        /// <returns>True if the device is in the device supported list</returns>
        public override bool IsToolSupported(IDevice device)
        {
            // Without a device or a classifier, the tool is not offered. Otherwise the classifier
            // must match one of the product ids in SupportedDevices.
            var classifier = device?.Classifier;
            return classifier != null && Products.IsOneOf(classifier, SupportedDevices);
        }

        /// <summary>
        /// Creates the PLCControlledMotion ToolInfo
        /// </summary>
        /// <param name="device">Workspace drive</param>
        /// <returns>A new instance of PLCControlledMotion ToolInfo</returns>
        public override IToolInfo CreateToolInfo(IWorkspaceDrive device)
        {
            // This node sits under Solutions, and its existence is enough for the Solutions node
            // to become visible.
            return new PLCControlledMotionToolInfo(device);
        }
    }
}
