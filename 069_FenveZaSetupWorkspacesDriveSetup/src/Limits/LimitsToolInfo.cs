/*
 * Describes the limits tool for a workspace drive and marks it as an initial tool of the drive
 * setup workspace. It builds a LimitsTool from itself and shows it only for drives whose mode
 * allows it.
 */
namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Limits
{
    using Common.Utils;
    
    using FenveZa.Setup.Tools;
    using FenveZa.Setup.Workspaces.DriveSetup.Properties;

    using System;

    internal class LimitsToolInfo : ToolInfoBase, IDriveSetupWorkspaceInfo
    {
        internal LimitsToolInfo(IWorkspaceDrive device) : base(device)
        {
            Header = SR.LimitsToolInfo_Header;
        }

        public override Guid Guid => LimitsToolFactory.LimitsToolGuid;
        public override int Index => ToolOrder.SetupNode.Limits;

        public override string Category => DriveSetupWorkspace;
        public override Uri ImageUri => PackUriHelper.CreateAssemblyRelativeUri("Resources/Images/Limits.png");

        public override string HelpId => "tool-Limits";

        public override ToolType ToolType => ToolType.Document;

		bool IDriveSetupWorkspaceInfo.InitialTool => true;

		protected override ITool CreateTool()
        {
            return new LimitsTool(this);
        }

        public override void CheckToolStatus()
        {
	        var mode = WorkspaceDrive?.Device?.Mode;
	        // The tool is hidden when the device has no mode or its mode value is 4; a mode value
	        // of 1, for example, makes it visible.
	        Visible = mode != null && !(mode.Value == 4);
        }
    }
}
