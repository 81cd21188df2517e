using System;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Diagnostics.DestinationConflicts
{
    /// <summary>
    /// Makes the destination conflicts tool for every drive. It stands under the diagnostics node. The id is
    /// chosen.
    /// </summary>
    public class DestinationConflictsToolFactory : ToolFactory, IDriveSetupToolFactory
    {
        public static Guid DestinationConflictsToolGuid { get; } = new Guid("{2F8A6C41-9B0E-4D73-A5C2-E1D4B7F03A96}");

        public DestinationConflictsToolFactory()
            : base(DestinationConflictsToolGuid)
        {
        }

        public override Guid ParentFactoryGuid => DiagnosticsToolFactory.DiagnosticsToolGuid;

        public override IToolInfo CreateToolInfo(IWorkspaceDrive device)
        {
            return new DestinationConflictsToolInfo(device);
        }
    }
}
