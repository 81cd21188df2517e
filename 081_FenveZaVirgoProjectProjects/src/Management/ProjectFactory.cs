namespace FenveZa.Virgo.Project.Projects.Management
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Linq;

    using FenveZa.ActivityShell.Application.Activities;
    using FenveZa.ActivityShell.Application.Services.Messages;
    using FenveZa.ActivityShell.Contracts.UI;
    using FenveZa.Common.Utils.General;
    using FenveZa.Core;
    using FenveZa.Virgo.ProjectActivity;
    using FenveZa.Virgo.ProjectActivity.Archiving;
    using FenveZa.Virgo.ProjectActivity.Projects.Listeners;
    using FenveZa.Virgo.ProjectActivity.Projects.Management;
    using FenveZa.Virgo.ProjectActivity.Templates;
    using FenveZa.Virgo.Project.Projects.Strings;
    using FenveZa.Virgo.Project.Projects.Tasks;

    using global::NLog;

    /// <summary>
    /// Exported through MEF as the single IProjectFactory. Every creation path switches the shell
    /// to the project activity before it touches the project manager.
    /// </summary>
    [Export(typeof(IProjectFactory))]
    public class ProjectFactory : IProjectFactory
    {
        /// <summary>
        /// Constant for activity Id
        /// </summary>
        private const string ProjectActivityId = "Virgo.Activity.Project";

        /// <summary>
        /// Logger
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #region MEF Fields

        /// <summary>
        /// Activity Switcher to switch to Project Activity
        /// </summary>
        [Import]
        private IActivitySwitcher _switcher = null;

        /// <summary>
        /// Project Manager.
        /// </summary>
        [Import]
        private IProjectManager _projectManager = null;

        /// <summary>
        /// List of listeners who want to handle the ProjectCreated event
        /// </summary>
        [ImportMany(typeof(IProjectCreatedListener))]
        private List<Lazy<IProjectCreatedListener>> _projectCreatedListeners;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the default path where new projects will be created.
        /// </summary>
        public string DefaultNewProjectDirectory
        {
            get
            {
                // This forwards to the project manager, so reads and writes go through the user
                // settings that it keeps.
                return _projectManager.DefaultNewProjectDirectory;
            }

            set
            {
                _projectManager.DefaultNewProjectDirectory = value;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates a new project with no content assets.
        /// </summary>
        /// <param name="projectsFolderPath">Folder in which the new project folder will be placed.</param>
        /// <param name="projectName">Name of the new project.</param>
        /// <param name="setActive">Make the new project the current active project.</param>
        /// <returns>The newly created IProject, or null it it failed.</returns>
        public IProject CreateEmptyProject(string projectsFolderPath, string projectName, bool setActive)
        {
            // Both arguments are checked before the activity switch and before any attempt to
            // close the current project, so a bad call changes nothing.
            Requires.NotNullOrEmpty(projectsFolderPath, "projectsFolderPath");
            Requires.NotNullOrEmpty(projectName, "projectName");

            // Make sure the project activity is active.
            EnsureProjectActivityActive();

            // The current project is closed before the new one is built. A closing listener can
            // veto the close, and then no project is created at all.
            if (setActive)
            {
                if (!_projectManager.CloseCurrentProject())
                {
                    return null;
                }
            }

            var newProject = new Project();
            // The project name is used as a path segment under the folder. With folder "C:\P" and
            // name "Motor1" this gives "C:\P\Motor1", and GetFullPath resolves any relative part.
            newProject.FilePath = GetProjectFileFullPath(projectsFolderPath, projectName);
            newProject.Name = projectName;
            newProject.Guid = Guid.NewGuid();
            newProject.Notes = string.Empty;
            // The author comes from the Windows login name, and CreationDateTime uses local time
            // rather than UTC.
            newProject.Author = Environment.UserName;
            newProject.Description = string.Empty;
            newProject.Location = string.Empty;
            newProject.CreationDateTime = DateTime.Now;
            // The project is saved, announced and made current only if its initialisation
            // succeeds. On failure it returns null, and the old project may already be closed at
            // that point.
            if (newProject.InitialiseEmptyProject())
            {
                CompleteProjectCreation(newProject, setActive);
                return newProject;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Creates a project with content from a given template.
        /// The template must be an IProjectTemplate implementation which contains
        /// the project item content we want to include in the new project.
        /// </summary>
        /// <param name="templateGuid">The id of the template on which to base the new project.</param>
        /// <param name="path">The path of the project directory e.g. [MyDocuments]\My Projects\MyNewProject</param>
        /// <param name="name">Name of the new project.</param>
        /// <param name="setActive">Make the new project the current active project.</param>
        /// <param name="arguments">Optional dictionary of arguments.</param>
        /// <returns>The newly created IProject, or null it it failed.</returns>
        public IProject CreateProjectFromTemplate(Guid templateGuid, string path, string name, bool setActive, IDictionary<string, object> arguments = null)
        {
            // The first template whose Identifier matches wins. Null is returned if no templates
            // are registered or none has that identifier.
            var templates = IoC.TryGetAllInstances<IProjectTemplate>();
            if (templates != null)
            {
                var template = templates.FirstOrDefault(t => t.Identifier == templateGuid);
                if (template != null)
                {
                    return CreateProjectFromTemplate(template, path, name, setActive, arguments);
                }
            }

            return null;
        }

        /// <summary>
        /// Creates a project with content from a given template.
        /// The template must be an IProjectTemplate implementation which contains
        /// the project item content we want to include in the new project.
        /// </summary>
        /// <param name="template">Template on which to base the new project.</param>
        /// <param name="path">The path of the project directory e.g. [MyDocuments]\My Projects\MyNewProject</param>
        /// <param name="name">Name of the new project.</param>
        /// <param name="setActive">Make the new project the current active project.</param>
        /// <param name="arguments">Optional dictionary of arguments.</param>
        /// <returns>The newly created IProject, or null it it failed.</returns>
        public IProject CreateProjectFromTemplate(IProjectTemplate template, string path, string name, bool setActive, IDictionary<string, object> arguments = null)
        {
            // Make sure the project activity is active.
            EnsureProjectActivityActive();

            IProject newProject = null;
            // An empty path discards the caller's name as well. The project goes into the default
            // folder under a generated unique name.
            if (string.IsNullOrEmpty(path))
            {
                // Default to a project in the default project folder.
                path = DefaultNewProjectDirectory;
                name = GenerateUniqueProjectName(path);
            }

            // PreCreateProject runs before the current project is closed. A template that declines
            // at this stage leaves the open project untouched, and the method returns null.
            if (template.PreCreateProject(name, path, arguments))
            {
                if (setActive)
                {
                    if (!_projectManager.CloseCurrentProject())
                    {
                        return null;
                    }
                }

                Logger.Info("Creating project from template ID {0}, Path={1}, Name={2}, Activate={3}", template.Identifier, path, name, setActive);

                // A null project from CreateProject shows a warning and returns null. By this
                // point the previous project has already been closed when setActive is true.
                newProject = template.CreateProject(name, path, arguments);
                if (newProject != null)
                {
                    // Asynchronous templates return the project before it is populated. The
                    // completion handler then saves it and makes it current only when setActive
                    // is true, and the default folder is not updated.
                    if (template.IsAsynchronous)
                    {
                        // Create an async task.
                        var task = new CreateProjectTask(template) { ProjectName = name, ProjectPath = path, NewProject = newProject, SetActive = setActive };
                        task.TaskCompleted += ProjectCreationTaskCompleted;
                        task.Execute();
                    }
                    else
                    {
                        // Populate the project synchronously.
                        if (!template.PopulateProject())
                        {
                            Logger.Info("Project population failed. Deleting the project.");
                            // The partly populated project is deleted so that a failed population
                            // leaves no folder behind. The caller receives null.
                            newProject.Delete();
                            newProject = null;
                        }
                        else
                        {
                            CompleteProjectCreation(newProject, setActive);
                        }

                        // The folder is remembered even when population failed, so the next
                        // default location follows the last attempt.
                        DefaultNewProjectDirectory = path;
                    }
                }
                else
                {
                    MessageDialog.Warning(SR.ProjectCreationFailed, SR.ProjectCreationFailedTitle, null, MessageBoxFlags.None);
                }
            }

            return newProject;
        }

        #endregion

        #region Private Methods

        private static string GetProjectFileFullPath(string projectsFolderPath, string projectName)
        {
            // GetFullPath throws on invalid path characters, so the name should be validated
            // before this call.
            return Path.GetFullPath(Path.Combine(projectsFolderPath, projectName));
        }

        #endregion

        /// <summary>
        /// This loads a plain project file without an archiver. Load errors propagate to the
        /// caller, and OpenProject catches only FileNotFoundException.
        /// </summary>
        public IProject CreateProjectFromFiles(string projectFilePath)
        {
            EnsureProjectActivityActive();

            // Create the default project
            var newProject = new Project();

            newProject.Load(projectFilePath);

            return newProject;
        }

        public IProject CreateProjectFromFiles(string projectFilePath, IProjectArchiver projectArchiver)
        {
            // Make sure the project activity is active.
            EnsureProjectActivityActive();
            
            // Create the default project
            var newProject = new Project();
            // The archiver is passed along so the project can be tied to the archive it was
            // unpacked from.
            newProject.Load(projectFilePath, projectArchiver);
            return newProject;
        }

        #region Initialisation

        /// <summary>
        /// Ensures activity is active.
        /// </summary>
        private void EnsureProjectActivityActive()
        {
            // The switch happens only when needed, which avoids re-entering the project activity
            // if it is already current.
            if (_switcher.CurrentActivityId != ProjectActivityId)
            {
                _switcher.SwitchActivity(ProjectActivityId);
            }
        }

        private void ProjectCreationTaskCompleted(object sender, EventArgs eventArgs)
        {
            // Only CreateProjectTask senders are handled. Any other sender is ignored.
            var task = sender as CreateProjectTask;
            if (task == null)
            {
                return;
            }

            if (task.CancelledOrFailed)
            {
                Logger.Info("Project population failed. Deleting the project.");
                // A cancelled or failed asynchronous population deletes the partial project,
                // matching the synchronous path.
                task.NewProject.Delete();
                task.NewProject = null;
            }
            else
            {
                // Finish off
                CompleteProjectCreation(task.NewProject, task.SetActive);
            }
        }

        /// <summary>
        /// A null project is ignored. The order is to save first so listeners see the file on disk,
        /// then notify, then make it current.
        /// </summary>
        private void CompleteProjectCreation(IProject newProject, bool setActive)
        {
            if (newProject != null)
            {
                Logger.Info("Completing project creation");

                // Save project file
                newProject.Save();

                NotifyProjectCreatedListeners(newProject);

                if (setActive)
                {
                    _projectManager.CurrentProject = newProject;
                }
            }
        }

        private void NotifyProjectCreatedListeners(IProject project)
        {
            // Notify interested parties that we have created the project
            if (_projectCreatedListeners != null)
            {
                foreach (var listener in _projectCreatedListeners)
                {
                    try
                    {
                        // Listeners are created lazily on first use. Each failure is logged and
                        // skipped so one bad listener cannot block the others.
                        listener.Value.ProjectCreated(project);
                    }
                    catch (Exception ex)
                    {
                        Logger.Info(ex, "Project listener failed on creating project");
                    }
                }
            }
        }

        #endregion

        public string GenerateUniqueProjectName(string parentPath)
        {
            var defaultName = SR.NewProjectName;
            // A missing or empty parent folder returns the plain default name without checking for
            // clashes.
            if (string.IsNullOrEmpty(parentPath) || !Directory.Exists(parentPath))
            {
                // return the default..
                return defaultName;
            }

            // Folder exists.
            // Generate a candidate name. 
            var name = defaultName;
            var candidateName = name;
            // If it already exists, generate another one.
            var subNumber = 2;
            // Folder names are read once, and the lazy query is re-enumerated on each pass without
            // going back to disk.
            var containerDirectoryList = Directory.GetDirectories(parentPath).Select(dir => new DirectoryInfo(dir)).Select(di => di.Name);
            bool dirExists;
            do
            {
                var nameBeingConsidered = candidateName;
                // The comparison ignores case to match the Windows file system. If "New Project"
                // and "New Project 2" are taken, the result is "New Project 3". Numbering starts
                // at 2.
                dirExists = containerDirectoryList.Any(dirName => string.Compare(dirName, nameBeingConsidered, StringComparison.InvariantCultureIgnoreCase) == 0);
                if (dirExists)
                {
                    candidateName = string.Format("{0} {1}", name, subNumber);
                    subNumber++;
                }
            }
            while (dirExists);

            return candidateName;
        }
    }
}
