using System;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Solutions
{
    /// <summary>
    /// Parenting tool for Solutions
    /// </summary>
    internal class SolutionsToolFactory : ToolFactory, IDriveSetupToolFactory
    {
        /// <inheritdoc/>
        internal static Guid SolutionsToolFactoryGuid = new Guid("{8A5F03F0-199B-4603-B444-60EEE8711F6B}");

        /// <summary>
        /// Default factory constructor
        /// </summary>
        public SolutionsToolFactory() : base(SolutionsToolFactoryGuid)
        {
        }

        /// <summary>
        /// Creates a new instance of a Solutions ToolInfo
        /// </summary>
        /// <param name="device">Workspace drive</param>
        /// <returns>A new instance of Solutions ToolInfo</returns>
        public override IToolInfo CreateToolInfo(IWorkspaceDrive device)
        {
            // Child factories attach under this node by returning SolutionsToolFactoryGuid as
            // their ParentFactoryGuid.
            return new SolutionsToolInfo(device);
        }
    }
}
