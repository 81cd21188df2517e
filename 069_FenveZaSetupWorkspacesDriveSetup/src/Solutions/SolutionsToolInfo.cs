using System;
using System.Linq;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Solutions
{
    /// <summary>
    /// Information class for the Solutions parent tool 
    /// </summary>
    internal class SolutionsToolInfo : ToolInfoBase
    {
        public SolutionsToolInfo(IWorkspaceDrive device)
            : base(device)
        {
            Header = SR.SolutionsToolInfo_Header;
        }

        public override Guid Guid => SolutionsToolFactory.SolutionsToolFactoryGuid;

        public override int Index => ToolOrder.Solutions;

        public override string Category => LogicalNode;

        public override ToolType ToolType => ToolType.Root;

        public override Uri ImageUri => Common.Utils.PackUriHelper.CreateAssemblyRelativeUri("Resources/Images/Solutions.png");

        protected override ITool CreateTool()
        {
            // Parent node has no tool of its own
            return null;
        }

        /// <inheritdoc/>
        public override void CheckToolStatus()
        {
            // We only want to be visible if there's anything we can do
            Visible = Children.Any();
            // Visible is set before the base check, which may still change it. With no child tool
            // infos, the node is hidden.
            base.CheckToolStatus();
        }
    }
}
