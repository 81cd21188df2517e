/*
 * Registers a Finalise tool under the setup tool factory. The factory is keyed by a fixed GUID and
 * builds one FinaliseToolInfo per workspace drive. That info supplies the header, image, help id
 * and sort position, and it creates a DownloadTool when the tool is opened.
 */
using System;
using FenveZa.Common.Utils;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Download;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Finalise
{
    internal class FinaliseToolFactory : ToolFactory, IDriveSetupToolFactory
    {
        public override Guid ParentFactoryGuid => SetupToolFactory.SetupToolGuid;

        /// <summary>
        /// The same GUID is passed to the base factory and returned by FinaliseToolInfo.Guid, which
        /// pairs the factory with the info it creates.
        /// </summary>
        internal static Guid FinaliseToolGuid = new Guid("{DBD8227E-AC1F-4600-9E97-7BDA930C6081}");

        public FinaliseToolFactory(): base(FinaliseToolGuid)
        {
        }

        public override IToolInfo CreateToolInfo(IWorkspaceDrive device)
        {
            return new FinaliseToolInfo(device);
        }
    }

    internal class FinaliseToolInfo : ToolInfoBase, IDriveSetupWorkspaceInfo
    {
        public override ToolType ToolType => ToolType.WorkspaceToolInfo;

        public FinaliseToolInfo(IWorkspaceDrive device) : base(device)
        {
            this.Header = Properties.SR.FinaliseToolInfo_Header;
        }

        public override Guid Guid => FinaliseToolFactory.FinaliseToolGuid;

        public override string Category => ToolInfoBase.DriveSetupWorkspace;

        public override Uri ImageUri => PackUriHelper.CreateAssemblyRelativeUri("Resources/Images/Finalise.png");

        public override string HelpId => "tool-Final";

        public override int Index
        {
            get { return ToolOrder.SetupNode.Finalise; }
        }

        /// <summary>
        /// The Finalise entry opens a DownloadTool, the same tool type used for downloading.
        /// </summary>
        protected override ITool CreateTool()
        {
            return new DownloadTool(this);
        }

        /// <summary>
        /// Marks the entry as an initial tool for drive-setup workspaces.
        /// </summary>
        public bool InitialTool => true;
    }
}
