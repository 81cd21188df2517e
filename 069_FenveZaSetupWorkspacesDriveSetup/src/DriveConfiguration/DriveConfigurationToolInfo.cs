/*
 * Describes the drive configuration tool for one workspace drive: its header text, its GUID shared
 * with DriveConfigurationToolFactory, sort index, category, icon, help ID and document tool type.
 * It builds a DriveConfigurationTool bound to this info.
 */
namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.DriveConfiguration
{
    using System;

    using Common.Utils;
    
	using FenveZa.Setup.Tools;
	using FenveZa.Setup.Workspaces.DriveSetup.Properties;

    public class DriveConfigurationToolInfo : ToolInfoBase, IDriveSetupWorkspaceInfo
    {
        public DriveConfigurationToolInfo(IWorkspaceDrive device) : base(device)
        {
            Header = SR.HomepageToolInfo_Header;
        }

        public override Guid Guid => DriveConfigurationToolFactory.DriveConfigurationGuid;
        public override int Index => ToolOrder.SetupNode.DriveConfiguration;

        public override string Category => DriveSetupWorkspace;

        public override Uri ImageUri => PackUriHelper.CreateAssemblyRelativeUri("Resources/Images/DriveConfig.png");

        public override string HelpId => "tool-DriveConfiguration";

        public override ToolType ToolType => ToolType.Document;

		/// <summary>
		/// The implementation is explicit, so the true value is seen only through
		/// IDriveSetupWorkspaceInfo.
		/// </summary>
		bool IDriveSetupWorkspaceInfo.InitialTool => true;

		protected override ITool CreateTool()
        {
			return new DriveConfigurationTool(this);
        }
    }
}
