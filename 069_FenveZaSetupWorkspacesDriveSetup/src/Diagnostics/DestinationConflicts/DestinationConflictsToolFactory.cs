using System;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Diagnostics.DestinationConflicts
{
    /// <summary>
    /// Makes the destination conflicts tool for every drive. It belongs under the diagnostics node
    /// (ToolOrder.DiagnosticsNode); that node's factory is not in this part's tree here, so the tool stands at the root
    /// until it is joined to it. The id is chosen.
    /// </summary>
    public class DestinationConflictsToolFactory : ToolFactory, IDriveSetupToolFactory
    {
        public static Guid DestinationConflictsToolGuid { get; } = new Guid("{2F8A6C41-9B0E-4D73-A5C2-E1D4B7F03A96}");

        public DestinationConflictsToolFactory()
            : base(DestinationConflictsToolGuid)
        {
        }

        public override IToolInfo CreateToolInfo(IWorkspaceDrive device)
        {
            return new DestinationConflictsToolInfo(device);
        }
    }
}
