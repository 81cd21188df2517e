/*
 * Two concrete factories share ScopeToolGuid through the abstract base constructor. The standalone
 * one produces StandaloneScopeToolInfo. The drive-setup one produces WorkspaceScopeToolInfo and
 * also supplies the add, delete, save-as, add-existing, CSV export and send-to commands.
 */
namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Scope
{
    using System;
    using Setup.Tools;

    internal class StandaloneScopeToolFactory : ScopeToolFactory, IStandaloneToolFactory
    {
        public override IToolInfo CreateToolInfo(IWorkspaceDrive device) => new StandaloneScopeToolInfo(device);
    }

    internal class DriveSetupScopeToolFactory : ScopeToolFactory, IDriveSetupToolFactory
    {
        public override IToolInfo CreateToolInfo(IWorkspaceDrive device) => new WorkspaceScopeToolInfo(device);
        /// <summary>
        /// Each call builds a fresh list with new command instances, so callers share no command
        /// objects.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<Setup.Commands.IToolCommand> GetToolCommands() =>
          new System.Collections.Generic.List<Setup.Commands.IToolCommand>
            {
                new Tools.Scope.Commands.AddScopeToolCommand(),
                new Tools.Scope.Commands.DeleteScopeToolCommand(),
                new Tools.Scope.Commands.SaveAsScopeToolCommand(),
                new Tools.Scope.Commands.AddExistingScopeToolCommand(),
                new Tools.Scope.Commands.ExportAsCSVScopeToolCommand(),
                new Tools.Scope.Commands.SendToScopeCommand()
            };
    }
    internal abstract class ScopeToolFactory : ToolFactory
    {
        protected ScopeToolFactory() : base(ScopeToolGuid) { }

        /// <summary>
        /// Passed to the base constructor and returned by the scope info and file info Guid
        /// properties, which links every scope node to these factories.
        /// </summary>
        internal static Guid ScopeToolGuid = new Guid("{A0736D6C-A079-404F-8EDD-77CF55304DA0}");
    }
}
