using System;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Diagnostics.DriveDiagnostics
{
    /// <summary>
    /// The identifier of the drive diagnostics tool, which the Connect start-up's help handler looks the tool up by.
    /// The tool itself (and 063's DriveDiagnosticsViewModel it would host) is in no part of the tree, so no factory
    /// makes a tool with it and the lookup finds none; the value is chosen here.
    /// </summary>
    public static class DriveDiagnosticsToolFactory
    {
        public static Guid DriveDiagnosticsToolGuid { get; } = new Guid("{6B0D5E2A-3C1F-4E8B-9A47-2F5D8C1E7B36}");
    }
}
