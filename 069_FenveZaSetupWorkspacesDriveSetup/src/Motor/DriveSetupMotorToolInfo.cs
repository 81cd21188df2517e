/*
 * Motor tool info for drive setup that marks itself as an initial tool, visible only through
 * IDriveSetupWorkspaceInfo.
 */
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Motor
{
    public class DriveSetupMotorToolInfo : MotorToolInfo, IDriveSetupWorkspaceInfo
    {
        public DriveSetupMotorToolInfo(IWorkspaceDrive device) : base(device)
        {
        }

        bool IDriveSetupWorkspaceInfo.InitialTool => true;
    }
}
