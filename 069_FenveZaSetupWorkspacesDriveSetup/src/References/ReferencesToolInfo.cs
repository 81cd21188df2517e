/*
 * Describes the references tool for a workspace drive and marks it as an initial drive setup tool.
 * It builds a ReferencesTool from itself and limits its visibility to the drive modes listed in
 * SupportedModes.
 */
namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.References
{
    using Common.Utils;
    
    using FenveZa.Parameters;
	using FenveZa.Setup.Tools;
    using FenveZa.Setup.Workspaces.DriveSetup.Properties;

	using System;
    using System.Collections.Generic;
	using System.Windows;

    public class ReferencesToolInfo : ToolInfoBase, IDriveSetupWorkspaceInfo
    {
        /// <summary>
        /// Each instance gets its own list of the mode values in which the tool is shown.
        /// </summary>
        internal List<long> SupportedModes = new List<long>() {1, 2, 3};

		public ReferencesToolInfo(IWorkspaceDrive device) : base(device)
        {
            Header = SR.ReferencesToolInfo_Header;
        }

        public override Guid Guid => ReferencesToolFactory.ReferencesGuid;
        public override int Index => ToolOrder.SetupNode.References;

        public override string Category => DriveSetupWorkspace;

        public override Uri ImageUri => PackUriHelper.CreateAssemblyRelativeUri("Resources/Images/References.png");

        public override string HelpId => "tool-References";

        public override ToolType ToolType => ToolType.Document;

		bool IDriveSetupWorkspaceInfo.InitialTool => true;

		protected override ITool CreateTool()
        {
			return new ReferencesTool(this);
        }

        public override void CheckToolStatus()
        {
	        var mode = WorkspaceDrive?.Device?.Mode;
	        // A missing mode hides the tool; a mode value of 2 shows it, while 0 or 4 hides it.
	        Visible = mode != null && SupportedModes.Contains(mode.Value);
			base.CheckToolStatus();
        }
    }
}
