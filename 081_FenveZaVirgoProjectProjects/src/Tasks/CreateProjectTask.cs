/*
 * Runs project creation as a progress task that shows an overlay with the project name as its
 * subtitle. DoMain asks the template given to the constructor to populate the project, and either
 * a false result or a DoCancel call sets CancelledOrFailed. DoAfter reads that flag and
 * NewProject. Only for a successful project with at least one device does it ask the workspace to
 * open the initial views for the first device.
 */
namespace FenveZa.Virgo.Project.Projects.Tasks
{
    using System.Linq;
    using FenveZa.Core;
    using FenveZa.Devices;
    using FenveZa.Virgo.Project.Projects.Strings;
    using FenveZa.Virgo.ProjectActivity;
    using FenveZa.Virgo.ProjectActivity.Tasks;
    using FenveZa.Virgo.ProjectActivity.Templates;
    using FenveZa.Virgo.ProjectActivity.Workspace;
    using FenveZa.Virgo.ProjectActivity.Workspace.ViewModels;

    /// <summary>
    /// Progress task for project creation. DoMain only populates through the template. NewProject,
    /// ProjectName, ProjectPath and SetActive are assigned from outside.
    /// </summary>
    internal class CreateProjectTask : ProgressTask
    {
        #region Fields

        /// <summary>
        /// May be null: DoMain then returns at once, and DoCancel skips the template call but still
        /// sets the flag.
        /// </summary>
        private readonly IProjectTemplate _newProjectTemplate;

        #endregion

        #region Constructors

        public CreateProjectTask(IProjectTemplate template)
        {
            _newProjectTemplate = template;
        }

        #endregion

        #region Properties

        public override string ProgressTitle => SR.ProgressCreateProjectTitle;

        /// <summary>
        /// Reads ProjectName at call time, so the subtitle is null until a caller assigns the name.
        /// </summary>
        public override string ProgressSubtitle => ProjectName;

        public override CompletedClosureType CompletedClosure => CompletedClosureType.Select;

        public override bool IsProgressOverlayUsed => true;

        public string ProjectPath
        {
            get;
            set;
        }

        public string ProjectName
        {
            get;
            set;
        }

        public IProject NewProject
        {
            get;
            set;
        }

        /// <summary>
        /// Whether the project becomes current when the task completes.
        /// </summary>
        public bool SetActive
        {
            get;
            set;
        }

        /// <summary>
        /// DoMain sets this when population fails and DoCancel sets it on cancel; the task never
        /// clears it, so once it is set DoAfter opens no views.
        /// </summary>
        public bool CancelledOrFailed
        {
            get;
            set;
        }

        #endregion

        #region Methods

        public override void DoBefore()
        {
            // Nothing to do
        }

        public override void DoMain()
        {
            if (_newProjectTemplate == null)
            {
                return;
            }

            // A true result leaves the flag as it was, so an earlier cancel still counts.
            if (!_newProjectTemplate.PopulateProject())
            {
                CancelledOrFailed = true;
            }
        }

        public override void DoAfter()
        {
            // Project created and has a device schedule should
            // open main configuration by default
            if (!CancelledOrFailed && NewProject != null && NewProject.NumberOfDevices > 0)
            {
                var projectWorkspace = IoC.TryGetInstance<IProjectWorkspace>();
                // The as-cast yields null when the first device is not an IDrive, and that null is
                // passed to the workspace.
                projectWorkspace?.OpenInitialViewsForDrive(NewProject.Devices.FirstOrDefault() as IDrive, false, false);
            }
        }

        public override void DoCancel()
        {
            _newProjectTemplate?.CancelProjectCreation();
            CancelledOrFailed = true;
        }

        #endregion
    }
}
