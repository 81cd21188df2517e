/*
 * Opens a project file, taken from a string parameter or from an open-file dialog limited to the
 * project file type. In the normal context it skips a file that matches the current project and
 * otherwise runs an OpenProjectTask with true. In the "DoNotMakeActive" context it runs the task
 * with false and publishes the opened IProject through the Project property with a change
 * notification, or reuses an IProject passed as the parameter when its file path matches.
 * OnIsAvailable always returns false.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Win32;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.Commands.Utils;
using FenveZa.Core.Data;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Projects.Commands;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Virgo.Project.Projects.FileHandling;
using FenveZa.Virgo.Project.Projects.Management;
using FenveZa.Virgo.Project.Projects.Strings;
using FenveZa.Virgo.Project.Projects.Tasks;

namespace FenveZa.Virgo.Project.Projects.Commands
{
    /// <summary>
    /// Manages a command for opening a project.
    /// </summary>
    [ExportCommand]
    public class OpenProjectCommand : Command, IProjectCommand
    {

        #region Imports

        /// <summary>
        /// Gets or sets the project manager.
        /// </summary>
        /// <value>
        /// The project manager.
        /// </value>
        [Import]
        private IProjectManager _projectManager;

        /// <summary>
        /// Supplies the starting folder of the open dialog.
        /// </summary>
        [Import]
        private IInitialDirectoryManager _initialDirectoryManager;

        #endregion

        #region Constructors

        public OpenProjectCommand()
            : base(SR.OpenProjectCommandText, "OpenProjectCommand", typeof(ProjectCommand),
                   SR.OpenProjectCommandDescription)
        {
        }

        #endregion

        #region IProjectCommand Implementation

        /// <summary>
        /// Set only in the "DoNotMakeActive" branch; listeners read it after the "Project" change
        /// notification.
        /// </summary>
        public IProject Project { get; set; }

        #endregion

        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            return false;
        }
        protected override bool OnCanExecute(CommandContext commandContext)
        {
            return true;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            // commandContext is dereferenced without a null check, so callers must pass one; the
            // path is null when the dialog is cancelled.
            string filePath = GetProjectFilePath(commandContext);

            if (commandContext.Context != "DoNotMakeActive")
            {
                // Reopening the current project is a no-op.
                if (IsProjectAlreadyOpen(filePath, _projectManager.CurrentProject))
                    return;

                // A cancelled dialog gives a null path, so nothing is opened.
                if (!string.IsNullOrEmpty(filePath))
                    new OpenProjectTask(filePath, true).Execute();
            }
            else
            {
                // Cleared first so a stale result is not kept; if nothing is opened afterwards it
                // stays null and no notification is raised.
                Project = null;
                // An IProject parameter is not a string, so the path here always comes from the
                // dialog and is compared against that project.
                IProject openProject = commandContext.Parameter as IProject;
                if (openProject != null)
                {
                    if (IsProjectAlreadyOpen(filePath, openProject))
                    {
                        Project = openProject;
                        RaisePropertyChanged("Project");
                        return;
                    }
                }

                if (!string.IsNullOrEmpty(filePath))
                {
                    var openProjectTask = new OpenProjectTask(filePath, false);
                    // Declared before assignment so the lambda can unsubscribe itself, making the
                    // handler fire once per execution.
                    EventHandler handler = null;
                    handler = (s, e) =>
                    {
                        openProjectTask.TaskCompleted -= handler;
                        Project = openProjectTask.OpenedProject;
                        RaisePropertyChanged("Project");
                    };
                    // Subscribing before Execute ensures a completion raised during Execute is
                    // still seen.
                    openProjectTask.TaskCompleted += handler;
                    openProjectTask.Execute();
                }
            }
        }

        /// <summary>
        /// Returns false for an empty path or a null project.
        /// </summary>
        private bool IsProjectAlreadyOpen(string requestedProjectFilePath, IProject existingProject)
        {
            if (string.IsNullOrEmpty(requestedProjectFilePath))
                return false;

            if (existingProject == null)
                return false;

            // The project is cast to CTItem, so any other IProject type throws
            // InvalidCastException; e.g. FilePath "C:\P" and Name "Demo" give "C:\P\Demo" plus the
            // default extension.
            string projectFilePath = System.IO.Path.Combine(((CTItem)existingProject).FilePath,
                                                            existingProject.Name + ProjectManager.DefaultProjectFileExtension);
            // Comparison ignores case but not path form, so relative or differently spelled paths
            // never match.
            return requestedProjectFilePath.Equals(projectFilePath, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Gets the file path.
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        /// <returns>The file path.</returns>
        private string GetProjectFilePath(CommandContext commandContext)
        {
            //Open the file selected in explorer
            if (commandContext.Parameter is string)
            {
                // The string is used as given, with no existence check.
                return commandContext.Parameter as string;
            }
            //Open the file found from the dialog
            return PromptForProjectFilePath();
        }

        /// <summary>
        /// Prompts the user to select a project file path.
        /// </summary>
        /// <returns>The project file path.</returns>
        private string PromptForProjectFilePath()
        {
            OpenFileDialog dialog = GetDialog();

            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        /// <summary>
        /// Gets a configured open file dialog.
        /// </summary>
        /// <returns>The dialog instance.</returns>
        private OpenFileDialog GetDialog()
        {
            // CheckFileExists makes the dialog return only files that exist.
            return new OpenFileDialog
                       {
                           Title = SR.OpenProjectTitle,
                           ShowReadOnly = true,
                           Filter = GetFileFilter(),
                           FilterIndex = 0,
                           CheckFileExists = true,
                           InitialDirectory = _initialDirectoryManager.GetInitialDirectory()
                       };
        }

        /// <summary>
        /// Only the project file type is listed, unlike FileMenuOpenProjectCommand which also adds
        /// archive filters.
        /// </summary>
        private string GetFileFilter()
        {
            var builder = new FileFilterBuilder();

            builder.Add(ProjectManager.DefaultProjectFileName, ProjectManager.DefaultProjectFileExtension);
            return builder.Filter;
        }
    }
}
