using FenveZa.Devices;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT
{
    /// <summary>
    /// The object viewer in the drive setup workspace, listed as the setup tool's variant is.
    /// </summary>
    internal class DriveSetupEtherCATObjectViewerToolInfo : EtherCATObjectViewerToolInfo, IDriveSetupWorkspaceInfo
    {
        public override string Category => ToolInfoBase.DriveSetupWorkspace;

        bool IDriveSetupWorkspaceInfo.InitialTool => true;

        public DriveSetupEtherCATObjectViewerToolInfo(IWorkspaceDrive device, IDevice option)
            : base(device, option)
        {
        }
    }

    /// <summary>
    /// The object viewer among an option's standalone tools, in the category the standalone setup tool uses.
    /// </summary>
    internal class StandaloneEtherCATObjectViewerToolInfo : EtherCATObjectViewerToolInfo
    {
        public override string Category => "Option.Setup";

        public StandaloneEtherCATObjectViewerToolInfo(IWorkspaceDrive device, IDevice option)
            : base(device, option)
        {
        }
    }
}
