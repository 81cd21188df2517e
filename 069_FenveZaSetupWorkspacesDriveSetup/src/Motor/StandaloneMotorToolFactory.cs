/*
 * Standalone variant of the motor factory. It builds StandaloneMotorToolInfo and does not override
 * ParentFactoryGuid.
 */
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Motor
{
    public class StandaloneMotorToolFactory : MotorToolFactory, IStandaloneToolFactory
    {
        public override IToolInfo CreateToolInfo(IWorkspaceDrive device)
        {
            return new StandaloneMotorToolInfo(device);
        }
    }
}
