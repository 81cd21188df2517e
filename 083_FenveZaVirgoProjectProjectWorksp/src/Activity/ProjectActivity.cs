using System;
using System.ComponentModel;
using System.ComponentModel.Composition;

using FenveZa.ActivityShell.Application.Activities;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.UI;
using FenveZa.ActivityShell.UI.Ribbon;
using FenveZa.Common.Utils;
using FenveZa.Core;
using FenveZa.Services.UI.Views;
using FenveZa.Services.UI.Workspace;
using FenveZa.Virgo.Project.ProjectWorkspace.Ribbon;
using FenveZa.Virgo.Project.ProjectWorkspace.Strings;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Projects.Events;
using FenveZa.Virgo.ProjectActivity.Projects.Listeners;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Virgo.ProjectActivity.UI;

using NLog;

namespace FenveZa.Virgo.Project.ProjectWorkspace.Activity
{
    /// <summary>
    /// Activity which shows the project tab.
    /// </summary>
    [ExportActivity]
    [Export(typeof(IProjectClosingListener))]
    [Export(typeof(IProjectCreatedListener))]
    [Export(typeof(IProjectOpenedListener))]
    public class ProjectActivity : IActivity, IRibbonTabCollectionProvider, IActivityActivationEvents, IProjectClosingListener, IProjectCreatedListener, IProjectOpenedListener
    {
        #region Fields
        /// <summary>
        /// Guards only the lazy creation of the view manager, so it is created and initialised at
        /// most once even when the getter is reached from several threads.
        /// </summary>
        private readonly object _workspaceInitialisationLock = new object();

        /// <summary>
        /// AllowDefault lets composition succeed without an export, so every use checks the field
        /// for null before touching Value.
        /// </summary>
        [Import("Virgo.Activity.Project.WorkspaceManager", typeof(IWorkspaceManager), AllowDefault = true)]
        private Lazy<IWorkspaceManager> _workspaceManager;

        [Import(AllowDefault = true)]
        private Lazy<IProjectManager> _projectManager;

        [Import(AllowDefault = true)]
        private Lazy<ProjectRibbon> _projectRibbonFactory;

        private object _workspaceView;

        private IRibbonTabCollection _tabCollection;

        private IViewManager _projectWorkspaceViewManager;

        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        #endregion Fields

        #region Constructors (1)
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectActivity"/> class.
        /// </summary>
        public ProjectActivity()
        {
            Title = SR.ProjectTabName;
            ActivityId = "Virgo.Activity.Project";
            // A new identifier per instance, so two instances never share a UniqueId.
            UniqueId = Guid.NewGuid();
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images/ProjectActivityIcon.png");
            // Runs in the constructor, so an IActivitySwitchCommandFactory must already be
            // resolvable through IoC when the activity is constructed.
            ActivitySwitchCommand = GetActivitySwitchCommand();
        }
        #endregion Constructors

        #region Properties and Events

        /// <summary>
        /// Gets the ViewManager for this activity.
        /// </summary>
        [Export("Virgo.Activity.Project.ViewManager", typeof(IViewManager))]
        public IViewManager ViewManager
        {
            get
            {
                lock (_workspaceInitialisationLock)
                {
                    if (_projectWorkspaceViewManager == null)
                    {
                        // Initialise is called inside the lock, so no caller gets the manager back
                        // before it has been initialised.
                        _projectWorkspaceViewManager = IoC.GetInstance<IViewManager>();
                        _projectWorkspaceViewManager.Initialise<IProjectActivityView>();
                    }
                }
                return _projectWorkspaceViewManager;
            }
        }

        /// <summary>
        /// Gets the Activity command for launching this activity
        /// </summary>
        [Export]
        public Command ActivitySwitchCommand { get; private set; }

        /// <summary>
        /// Occurs when the title changes.
        /// </summary>
        public event EventHandler TitleChanged;

        /// <summary>
        /// Gets the URI of the image to be displayed on the activity button
        /// </summary>
        public Uri ImageUri { get; private set; }

        /// <summary>
        /// Gets the title text.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title { get; private set; }

        /// <summary>
        /// Gets the Activity ID
        /// </summary>
        public string ActivityId { get; private set; }

        /// <summary>
        /// Gets the unique identifier for the activity.
        /// </summary>
        public Guid UniqueId { get; private set; }

        /// <summary>
        /// Gets the title of the application.
        /// </summary>
        /// <value>
        /// The title of the application.
        /// </value>
        public string ApplicationTitle
        {
            get
            {
                // Uses the project name only when a project is loaded; otherwise falls back to the
                // default title.
                if (_projectManager != null &&_projectManager.Value.IsProjectLoaded)
                {
                    return _projectManager.Value.CurrentProject.Name;
                }

                return SR.DefaultAppTitle;
            }
        }

        /// <summary>
        /// Gets the navigation content.
        /// </summary>
        public object NavigationContent
        {
            get
            {
                // Not configured for an project specific activity
                return null;
            }
        }

       /// <summary>
        /// Gets the application content.
        /// </summary>
        public object ApplicationContent
        {
            get
            {
                // Cached after the first non-null result; if the manager is absent this returns
                // null each time and tries again on the next call.
                if (_workspaceView == null
                    && _workspaceManager != null)
                {
                    _workspaceView = _workspaceManager.Value.WorkspaceView;
                }
                return _workspaceView;
            }
        }

        #endregion Properties and Events

        #region Methods

        /// <summary>
        /// Intitialises the activity.
        /// </summary>
        public void Initialise()
        {
        }

        /// <summary>
        /// Gets the tabs.
        /// </summary>
        /// <value>
        /// The tabs.
        /// </value>
        public IRibbonTabCollection RibbonTabCollection
        {
            get
            {
                // The tabs are created only once per activity and reused; without a ribbon factory
                // this stays null.
                if (_tabCollection == null
                    && _projectRibbonFactory != null)
                {
                    _tabCollection = _projectRibbonFactory.Value.CreateActivityMainTabs(this);
                }

                return _tabCollection;
            }
        }

        /// <summary>
        /// Called when [activation].
        /// </summary>
        public void OnActivation()
        {
            // Removes any earlier subscription before adding it, so repeated activations leave
            // exactly one handler attached, whoever created the manager.
            if (_projectManager != null)
            {
                _projectManager.Value.CurrentProjectChanged -= OnProjectManager_CurrentProjectChanged;
                _projectManager.Value.CurrentProjectChanged += OnProjectManager_CurrentProjectChanged;
            }
        }

        /// <summary>
        /// Called when [deactivation].
        /// </summary>
        public void OnDeactivation()
        {
            //
            // OnDeactivation may be called while a Project is in a state that prevents it going offline,
            // e.g. during Discover. So specify that we need to discard the project.
            //
            // Note that we provide no guarantee of immediately discarding the project, as it is much
            // safer to discard it at the next Go Offline. However if we are in a background task the
            // Project will simply stay online for the life of the tool and we will leak memory.
            //

            if (_projectManager != null
                && _projectManager.IsValueCreated
                && _projectManager.Value.CurrentProject != null)
            {
                // Blocks until offline completes and discards unsaved changes rather than saving
                // them.
                _projectManager.Value.CurrentProject.GoOffline(
                    ProjectOfflineOptions.WaitForCompletion, 
                    ProjectOfflineNVsaveOptions.DiscardChanges);
            }
        }

        /// <summary>
        /// Called when a project is closing.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns><c>true</c> to allow the project to close.</returns>
        public bool ProjectClosing(IProject project)
        {
            if (project != null)
            {
                // Detaches the handler added on create or open, so a closed project no longer
                // raises title changes for this activity.
                project.PropertyChanged -= OnProject_PropertyChanged;
            }

            return true;
        }

        /// <summary>
        /// Called when a project has been created.
        /// </summary>
        /// <param name="project">The project.</param>
        public void ProjectCreated(IProject project)
        {
            if (project != null)
            {
                // Each create or open adds one subscription; ProjectClosing removes it again.
                project.PropertyChanged += OnProject_PropertyChanged;
            }
        }

        /// <summary>
        /// Called when a project has been opened.
        /// </summary>
        /// <param name="project">The project.</param>
        public void ProjectOpened(IProject project)
        {
            if (project != null)
            {
                project.PropertyChanged += OnProject_PropertyChanged;
            }
        }

        private Command GetActivitySwitchCommand()
        {
            var commandFactory = IoC.GetInstance<IActivitySwitchCommandFactory>();
            return commandFactory.CreateActivitySwitchCommand(this);
        }

        private void OnProject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a Name change affects the title, since ApplicationTitle shows the current
            // project's name.
            if (e.PropertyName == "Name" && TitleChanged != null)
            {
                TitleChanged(this, EventArgs.Empty);
            }
        }

        private void OnProjectManager_CurrentProjectChanged(object sender, ProjectChangedEventArgs args)
        {
            // A change of current project alters ApplicationTitle, so listeners are told to read
            // the title again.
            if (TitleChanged != null)
            {
                TitleChanged(this, EventArgs.Empty);
            }
        }
        #endregion Methods
    }
}
