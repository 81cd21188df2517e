/*
 * Adds a command that takes a project offline. It is offered only when its parameter is a project
 * with at least one device online. Executing it calls GoOffline with forced shutdown and without
 * saving NV values, and it logs a warning if GoOffline reports failure.
 */
using FenveZa.ActivityShell.Commands;
using FenveZa.Virgo.ProjectActivity;

namespace FenveZa.Virgo.Project.Projects.Commands
{
    [ExportCommand(new[] { "Project" })]
    public class TakeProjectOfflineCommand : ProjectCommand
    {
        #region Constructor
        public TakeProjectOfflineCommand()
            : base(Strings.SR.TakeProjectOfflineCommand_Text, "TakeProjectOfflineCommand", typeof(ProjectCommand))
        {
        }
        #endregion

        #region implemented ICommand functions
        public override string KeyTipAccessText { get { return "O"; } }
        #endregion

        #region Base class overrides
        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            var project = commandContext?.Parameter as IProject;

            return project != null && project.IsAnyDeviceOnline;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            var project = commandContext?.Parameter as IProject;

            // A null or non-project parameter does nothing. A false result from GoOffline is only
            // logged and is not raised to the caller.
            if (project != null && !project.GoOffline(ProjectOfflineOptions.ForceShutdown, ProjectOfflineNVsaveOptions.DoNotSaveNVValues))
            {
                Logger.Warn("Failed to take project offline");
            }
        }
        #endregion

    }
}
