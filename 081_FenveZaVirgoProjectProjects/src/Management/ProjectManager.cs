namespace FenveZa.Virgo.Project.Projects.Management
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows;
    using System.Windows.Threading;

    using FenveZa.ActivityShell.Application;
    using FenveZa.ActivityShell.Application.Settings;
    using FenveZa.ActivityShell.Commands;
    using FenveZa.Common.Utils.General;
    using FenveZa.Core;
    using FenveZa.Core.OEM;
    using FenveZa.Services.Devices;
    using FenveZa.Virgo.ProjectActivity;
    using FenveZa.Virgo.ProjectActivity.Archiving;
    using FenveZa.Virgo.ProjectActivity.Constants;
    using FenveZa.Virgo.ProjectActivity.Drives.Management;
    using FenveZa.Virgo.ProjectActivity.Features;
    using FenveZa.Virgo.ProjectActivity.Projects.Events;
    using FenveZa.Virgo.ProjectActivity.Projects.Listeners;
    using FenveZa.Virgo.ProjectActivity.Projects.Management;

    using global::NLog;

    /// <summary>
    /// Entity that handles the management of projects.
    /// </summary>
    [Export(typeof(IProjectManager))]
    [Export(typeof(IApplicationShutdownTask))]
    public class ProjectManager : IProjectManager, IPartImportsSatisfiedNotification, IApplicationShutdownTask
    {
        /// <summary>
        /// Logger
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Changed only through CurrentProject, which keeps the Closed subscription attached to the
        /// current project alone.
        /// </summary>
        private IProject _currentProject;

        #region MEF Fields

        /// <summary>
        /// The drive factory.
        /// </summary>
        [Import]
        private IDriveFactory _driveFactory = null;

        /// <summary>
        /// The user settings service
        /// </summary>
        [Import("UserSettings", AllowDefault = true)]
        private ISettings _userSettings = null;

        /// <summary>
        /// the set of project features
        /// </summary>
        [ImportMany]
        private IEnumerable<Lazy<IProjectFeature>> _projectFeatures;

        /// <summary>
        /// The set of listeners 
        /// </summary>
        [ImportMany(typeof(IProjectOpenedListener))]
        private List<Lazy<IProjectOpenedListener>> _projectOpenedListeners;

        /// <summary>
        /// The set of listeners 
        /// </summary>
        [ImportMany(typeof(IProjectClosingListener))]
        private List<Lazy<IProjectClosingListener>> _projectClosingListeners;

        /// <summary>
        /// The set of listeners 
        /// </summary>
        [ImportMany(typeof(IProjectClosedListener))]
        private List<Lazy<IProjectClosedListener>> _projectClosedListeners;

        #endregion

        /// <summary>
        /// The project has been initialised and the features initialised as well. This should only ever occur once.
        /// </summary>
        private bool _isInitialised;

        /// <summary>
        /// Event handler for current project changed event.
        /// </summary>
        public event EventHandler<ProjectChangedEventArgs> CurrentProjectChanged;

        /// <summary>
        /// Gets the drive factory.
        /// </summary>
        /// <value>The drive factory.</value>
        public IDriveFactory DriveFactory
        {
            get { return _driveFactory; }
        }

        #region Properties

        /// <summary>
        /// Gets or sets the current project.
        /// </summary>
        public IProject CurrentProject
        {
            get
            {
                return _currentProject;
            }

            set
            {
                // Setting the same project again does nothing. There is no resubscription and no
                // change event.
                if (_currentProject == value)
                {
                    return;
                }

                IProject oldProject = _currentProject;
                // The field is updated before the handlers are moved and the event is raised. That
                // way listeners and OnProjectClosed already see the new value.
                _currentProject = value;
                if (oldProject != null)
                {
                    oldProject.Closed -= this.OnProjectClosed;
                }

                if (_currentProject != null)
                {
                    CurrentProject.Closed += this.OnProjectClosed;
                }

                if (this.CurrentProjectChanged != null)
                {
                    this.CurrentProjectChanged(this, new ProjectChangedEventArgs(oldProject, _currentProject));
                }
            }
        }

        /// <summary>
        /// Whether a project has been loaded or not.
        /// </summary>
        public bool IsProjectLoaded
        {
            get { return this._currentProject != null; }
        }

        /// <summary>
        /// Gets or sets the default path where new projects will be created.
        /// </summary>
        public string DefaultNewProjectDirectory
        {
            get
            {
                // A stored folder is used only if it still exists. Otherwise the default is
                // rebuilt from Documents plus the company and application folder names, with dots
                // trimmed from both ends of each.
                var newProjectDirectory = _userSettings.ReadString("NewProjectDirectory", null);
                if (!string.IsNullOrEmpty(newProjectDirectory) && System.IO.Directory.Exists(newProjectDirectory))
                {
                    return newProjectDirectory;
                }

                char[] trim = { '.' };
                var companyName = OEMInfo.CompanyFolderName.Trim(trim);
                var appName = OEMInfo.ApplicationFolderName.Trim(trim);
                newProjectDirectory = System.IO.Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                    companyName,
                    appName);
                try
                {
                    if (!System.IO.Directory.Exists(newProjectDirectory))
                    {
                        // A failed creation is ignored. The path is returned anyway and may not
                        // exist.
                        System.IO.Directory.CreateDirectory(newProjectDirectory);
                    }
                }
                catch
                {
                    // don't do anything here.
                }

                return newProjectDirectory;
            }

            set
            {
                _userSettings.Write("NewProjectDirectory", value);
            }
        }

        #endregion

        /// <summary>
        /// Performs the initialisation of the project manager.
        /// This method should only ever be called once and will be called after the composition occurs.
        /// </summary>
        public void Initialise()
        {
            // Features are initialised and their commands registered only once, even if imports
            // are satisfied again.
            if (!_isInitialised)
            {
                var commandMgr = IoC.GetInstance<ICommandManager>();
                foreach (var feature in _projectFeatures)
                {
                    feature.Value.Initialise();
                    commandMgr.AddRange(feature.Value.FeatureCommands);
                }

                _isInitialised = true;
            }
        }

        #region Project Load/Create methods

        /// <summary>
        /// Loads the project from the given path.
        /// </summary>
        /// <param name="path">The path of the project file.</param>
        /// <param name="makeActive">if set to true the project becomes the current project.</param>
        /// <returns>
        /// The loadded project, null if unable to load project
        /// </returns>
        public IProject OpenProject(string path, bool makeActive)
        {
            Requires.NotNullOrEmpty(path, "path");

            if (makeActive)
            {
                // An open that is vetoed or fails to close leaves the current project open and
                // returns null.
                if (!this.CloseCurrentProject())
                {
                    Logger.Error("Failed to open project as current project could not be closed.");
                    return null;
                }
            }

            var projectLoader = new ProjectLoader();

            // Load the project - either archive or project file
            IProject loadedProject = null;
            try
            {
                // Only a missing file is treated as a quiet null. Other load errors propagate.
                loadedProject = projectLoader.Load(path);
            }
            catch (System.IO.FileNotFoundException)
            {
                // Swallow this exception - let's just quietly return a null object
            }

            if (loadedProject != null)
            {
                // A project opened with makeActive false is returned without becoming current and
                // without notifying the opened listeners.
                if (makeActive)
                {
                    this.CurrentProject = loadedProject;
                    this.NotifyProjectOpenedListeners(loadedProject);
                }
            }

            return loadedProject;
        }

        #endregion

        /// <summary>
        /// Closes the current project, saving any changes if needed.
        /// </summary>
        /// <returns>
        /// Whether the project was closed.
        /// </returns>
        public bool CloseCurrentProject()
        {
            if (!this.IsProjectLoaded)
            {
                // No problem, as there is no current project.
                return true;
            }

            // Closing listeners can veto the close. A listener that throws is logged and counts as
            // agreeing.
            if (!this.NotifyProjectClosingListeners(_currentProject))
            {
                return false;
            }

            // Online devices are taken offline before closing, without restarting the drives, and
            // the user is asked whether to save to non-volatile memory.
            if (_currentProject.IsAnyDeviceOnline)
            {
                _currentProject.GoOffline(ProjectOfflineOptions.NoRestartDrives, ProjectOfflineNVsaveOptions.AskUser);
            }

            // The manager's state is cleared by OnProjectClosed when the project raises Closed,
            // not here.
            return _currentProject.Close();
        }

        /// <summary>
        /// Reloads the current project.
        /// </summary>
        /// <returns>
        /// True if the project was reloaded, false if not.
        /// </returns>
        public bool ReloadCurrentProject()
        {
            // The file name is captured before the close, because closing sets CurrentProject to
            // null. This method throws if no project is loaded.
            string projectPath = string.Copy(_currentProject.ProjectFileName);
            return (CloseCurrentProject() && (OpenProject(projectPath, true) != null));
        }

        /// <summary>
        /// Determines whether the supplied path is a project directory (excluding project files directories)
        /// </summary>
        /// <param name="path">Top level directory</param>
        /// <returns>Whether the directory a project directory</returns>
        public bool IsProjectDirectory(string path)
        {
            // Only the top folder is searched for a project file. The "excluding" note in the
            // summary is not checked here.
            return System.IO.Directory.Exists(path) && System.IO.Directory.GetFiles(path, "*" + DefaultProjectFileExtension).Any();
        }

        internal static string DefaultProjectFileExtension
        {
            get { return FilePaths.DefaultProjectFileExtension; }
        }

        internal static string DefaultProjectFileName
        {
            get { return OEMInfo.Get(OEMKeys.DefaultProjectFileName, "Drives Project"); }
        }

        /// <summary>
        /// Called when [project closed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The args.</param>
        private void OnProjectClosed(object sender, EventArgs args)
        {
            // A Closed event from a project that is no longer current is ignored.
            if (sender == _currentProject)
            {
                IProject project = (IProject)sender;
                if (project == this.CurrentProject)
                {
                    this.NotifyProjectClosedListeners(project);
                }

                // The project is cleared before it is disposed, so CurrentProjectChanged handlers
                // still receive a live object.
                this.CurrentProject = null;
                if (project is IDisposable)
                {
                    ((IDisposable)project).Dispose();                    
                }
            }
        }

        /// <summary>
        /// Notifies the project opened listeners.
        /// </summary>
        /// <param name="project">The project.</param>
        private void NotifyProjectOpenedListeners(IProject project)
        {
            if (_projectOpenedListeners != null)
            {
                // Listeners run on the UI dispatcher, and the call blocks until they finish.
                this.InvokeOnMainThread(
                    () =>
                        {
                            foreach (var listener in _projectOpenedListeners)
                            {
                                try
                                {
                                    listener.Value.ProjectOpened(project);
                                }
                                catch (Exception ex)
                                {
                                    Logger.Info(ex, "Project listener failed on opening project");
                                }
                            }
                        });
            }
        }

        /// <summary>
        /// Notifies the project closing listeners.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns>False if a listener refused the closing, else true.</returns>
        private bool NotifyProjectClosingListeners(IProject project)
        {
            if (_projectClosingListeners != null)
            {
                return this.InvokeOnMainThread(
                    () =>
                    {
                        foreach (var listener in _projectClosingListeners)
                        {
                            try
                            {
                                // The first listener that refuses stops the loop. Later listeners
                                // are not asked.
                                if (!listener.Value.ProjectClosing(project))
                                {
                                    return false;
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Info(ex, "Project listener failed on closing project");
                            }
                        }

                        return true;
                    });
            }

            return true;
        }

        /// <summary>
        /// Notifies the project closed listeners.
        /// </summary>
        /// <param name="project">The project.</param>
        private void NotifyProjectClosedListeners(IProject project)
        {
            if (_projectClosedListeners != null)
            {
                this.InvokeOnMainThread(
                    () =>
                        {
                            foreach (var listener in _projectClosedListeners)
                            {
                                try
                                {
                                    listener.Value.ProjectClosed(project);
                                }
                                catch (Exception ex)
                                {
                                    Logger.Info(ex, "Project listener failed on closed project");
                                }
                            }
                        });
            }
        }

        /// <summary>
        /// Called when [imports satisfied].
        /// </summary>
        public void OnImportsSatisfied()
        {
            Initialise();
        }

        /// <summary>
        /// Handles the application shutdown for the derived task 
        /// </summary>
        /// <returns>true if success to handle the task, else false </returns>
        public bool ExecuteApplicationShutdownTask()
        {
            // Shutdown runs the same veto as CloseCurrentProject but does not take devices
            // offline.
            if (!this.IsProjectLoaded)
            {
                // If no project is loaded, it is not a problem
                return true;
            }

            // Call listeners
            if (!this.NotifyProjectClosingListeners(_currentProject))
            {
                return false;
            }

            return _currentProject.Close();
        }

        /// <summary>
        /// Invoke on dispatcher thread
        /// </summary>
        /// <param name="method"> Method which to be invoked on UI thread.</param>
        private void InvokeOnMainThread(Action method)
        {
            Dispatcher dispatcher = Application.Current.Dispatcher;

            if (!dispatcher.CheckAccess())
            {
                // Invoke is synchronous, so a caller on a worker thread waits, and it deadlocks if
                // the UI thread is waiting on that worker.
                dispatcher.Invoke(DispatcherPriority.Normal, method);
                return;
            }

            method();
        }

        /// <summary>
        /// Invoke on dispatcher thread
        /// </summary>
        /// <param name="method"> Method which to be invoked on UI thread.</param>
        /// <typeparam name="TResult"> Any return type.</typeparam>
        /// <returns>Any result type.</returns>
        private TResult InvokeOnMainThread<TResult>(Func<TResult> method)
        {
            Dispatcher dispatcher = Application.Current.Dispatcher;

            if (!dispatcher.CheckAccess())
            {
                // The result comes back boxed as object through Invoke and is cast back to
                // TResult.
                return (TResult)dispatcher.Invoke(DispatcherPriority.Normal, method);
            }

            return method();
        }
    }
}
