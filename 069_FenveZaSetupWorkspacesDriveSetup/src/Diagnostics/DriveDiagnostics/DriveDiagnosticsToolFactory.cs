using System;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Diagnostics.DriveDiagnostics
{
    /// <summary>
    /// Makes the drive diagnostics tool (the Connect start-up's help handler opens it by its id) for every drive. It
    /// stands under the diagnostics node. The id is chosen.
    /// </summary>
    public class DriveDiagnosticsToolFactory : ToolFactory, IDriveSetupToolFactory
    {
        public static Guid DriveDiagnosticsToolGuid { get; } = new Guid("{6B0D5E2A-3C1F-4E8B-9A47-2F5D8C1E7B36}");

        public DriveDiagnosticsToolFactory()
            : base(DriveDiagnosticsToolGuid)
        {
        }

        public override Guid ParentFactoryGuid => DiagnosticsToolFactory.DiagnosticsToolGuid;

        public override IToolInfo CreateToolInfo(IWorkspaceDrive device)
        {
            return new DriveDiagnosticsToolInfo(device);
        }
    }
}
