using System;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Terminal
{
    /// <summary>
    /// Terminal tool factory
    /// </summary>
    public class TerminalToolFactory : ToolFactory, IDriveSetupToolFactory
    {
        /// <summary>
        /// Terminal tool guid
        /// </summary>
        public static Guid TerminalGuid { get; } = new Guid("{CEA408E0-EB3D-4C3E-AF4B-023A026B40C5}");

        /// <summary>
        /// TerminalToolFactory constructor
        /// </summary>
        public TerminalToolFactory()
            : base(TerminalGuid)
        {
        }

        /// <summary>
        /// TerminalToolFactory IDriveSetupToolFactory.CreateToolInfo implementation
        /// </summary>
        /// <param name="device">IDevice instance that owns the tool.</param>
        /// <returns>IToolInfo instance.</returns>
        public override IToolInfo CreateToolInfo(IWorkspaceDrive device)
        {
            // Each call builds a new info for the given drive. Its Guid returns TerminalGuid, so
            // the factory and its infos share one identity.
            return new TerminalToolInfo(device);
        }
    }
}
