/*
 * Motor tool info for standalone use, filed under the root setup-tools category at index 1.
 */
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Motor
{
    public class StandaloneMotorToolInfo : MotorToolInfo
    {
        public StandaloneMotorToolInfo(IWorkspaceDrive device) : base(device)
        {
        }

        public override string Category => "Root.SetupTools";

        public override int Index => 1;
    }
}
