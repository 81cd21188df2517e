namespace FenveZa.Connect.Views.ProjectOverview.Commands
{
    using System;
    using System.ComponentModel.Composition;

    using FenveZa.ActivityShell.Commands;
    using FenveZa.Common.Utils;
    using FenveZa.Connect.Views.ProjectOverview.Commands.Base;
    using FenveZa.Connect.Views.ProjectOverview.Strings;
    using FenveZa.Services.UI.Workspace;
    using FenveZa.Virgo.ProjectActivity;
    using FenveZa.Virgo.ProjectActivity.Projects.Commands;
    using FenveZa.Virgo.ProjectActivity.Projects.Management;

    /// <summary>
    /// This class is used to manage the OpenProjectOverviewCommand, allowing the user to see the overview for a selected project.
    /// </summary>
    [ExportCommand]
    public class OpenProjectOverviewCommand : 
        BaseProjectOverviewCommand,
        IRibbonProjectTabCommand
    {
        /// <summary>
        /// The named import must match the workspace manager's export contract name, and Lazy
        /// defers creating it until the command runs.
        /// </summary>
        [Import("Virgo.Activity.Project.WorkspaceManager", typeof(IWorkspaceManager))]
        private Lazy<IWorkspaceManager> _workspaceManager;

        [Import]
        private IProjectManager _projectManager;

        public OpenProjectOverviewCommand()
            : base(SR.ProjectOverview_Title, "OpenProjectOverviewCommand", typeof(Command), SR.ProjectOverview_Description)
        {
            this.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/OpenProjectOverviewCommand.png");
        }

        /// <summary>
        /// Fixes this command's position among the project tab commands.
        /// </summary>
        public override int SortIndex => 50;

        public ProjectTabGroup ProjectTabGroup => ProjectTabGroup.ProjectOverview;

        /// <summary>
        /// Method to allow checking if the Command is available
        /// </summary>
        /// <param name="commandContext">Context to allow checking command availability.</param>
        /// <returns>Returns true if the context holds a project, otherwise false.</returns>
        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            // Availability depends on the context parameter, but OnCanExecute and OnExecute use
            // the project manager's current project instead.
            return commandContext?.Parameter is IProject;
        }

        /// <summary>
        /// Method to allow checking if the Command can be executed
        /// </summary>
        /// <param name="commandContext">Context to allow checking command executables.</param>
        /// <returns>Returns true if command can be executed, otherwise false.</returns>
        protected override bool OnCanExecute(CommandContext commandContext)
        {
            var project = this._projectManager.CurrentProject;
            // An empty or read-only project disables the command even when a project is open.
            return project != null && project.IsEditable && project.NumberOfDevices > 0;
        }

        /// <summary>
        /// Method to allow the command to Open a View with the Connect Overview.
        /// </summary>
        /// <param name="commandContext">Context to allow executing command.</param>
        protected override void OnExecute(CommandContext commandContext)
        {
            this._workspaceManager.Value.OpenView("Connect.Views.ProjectOverview", this._projectManager.CurrentProject);
        }
    }
}
