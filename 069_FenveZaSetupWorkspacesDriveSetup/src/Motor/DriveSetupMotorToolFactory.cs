/*
 * Places the motor tool under the setup tool factory for drive-setup workspaces and builds a
 * DriveSetupMotorToolInfo per drive. The support checks are inherited from MotorToolFactory.
 */
using System;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Motor
{
    public class DriveSetupMotorToolFactory : MotorToolFactory, IDriveSetupToolFactory
    {
        public override Guid ParentFactoryGuid => SetupToolFactory.SetupToolGuid;

        public override IToolInfo CreateToolInfo(IWorkspaceDrive device)
        {
            return new DriveSetupMotorToolInfo(device);
        }
    }
}
