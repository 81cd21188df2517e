/*
 * Opens a project file as a progress task and, when asked to make it active, moves the shell to
 * the project activity around the load. DoBefore switches activity and closes any loaded project.
 * DoMain asks the project manager to open the file. DoAfter either records the file in recent
 * activity or, when nothing was opened, returns to the previous activity. DoCancel clears the
 * result so that OpenedProject reads null.
 */
namespace FenveZa.Virgo.Project.Projects.Tasks
{
    using NLog;
    using System.ComponentModel.Composition;
    using System.IO;
    using FenveZa.Common.Utils.General;
    using FenveZa.Core;
    using FenveZa.Virgo.Project.Projects.Strings;
    using FenveZa.Virgo.ProjectActivity;
    using FenveZa.Virgo.ProjectActivity.Projects.Management;
    using FenveZa.Virgo.ProjectActivity.Projects.Preview;
    using FenveZa.Virgo.ProjectActivity.Tasks;
    using FenveZa.Virgo.ProjectActivity.Workspace.ViewModels;

    internal class OpenProjectTask : ProgressTask
    {
        #region Fields

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly string _projectFilePath;
        private IProject _openedProject;
        private readonly IPreviewProject _previewProject;
        private readonly bool _makeActive;

        #endregion

        #region Imports

        [Import]
        private IProjectManager _projectManager;

        [Import]
        private IPreviewProjectFactory _previewProjectFactory;

        [Import]
        private IProjectActivitySwitcher _projectActivitySwitcher;
        #endregion

        #region Constructors

        public OpenProjectTask(string projectFilePath, bool makeActive)
        {
            Requires.NotNullOrEmpty(projectFilePath, nameof(projectFilePath));

            _projectFilePath = projectFilePath;
            _makeActive = makeActive;
            // Uses the imported factory field during construction; when it is null the ?. leaves
            // _previewProject null and the title falls back to the file name.
            _previewProject = _previewProjectFactory?.CreatePreviewProject(new FileInfo(_projectFilePath));
        }

        #endregion

        #region Properties

        public IProject OpenedProject => _openedProject;

        public override string ProgressTitle
        {
            get
            {
                // Example: with no preview project, a path ending in Line1.proj gives the name
                // Line1.
                var projectName = _previewProject?.Name ?? Path.GetFileNameWithoutExtension(_projectFilePath);
                return string.Format(SR.ProgressOpenProjectTitleFormat, projectName);
            }
        }

        public override string ProgressSubtitle => string.Format(SR.ProgressOpenProjectSubtitleFormat, _projectFilePath);

        public override CompletedClosureType CompletedClosure => CompletedClosureType.Close;

        #endregion

        #region Methods

        public override void DoBefore()
        {
            if (_makeActive)
            {
                _projectActivitySwitcher.SwitchToProjectActivity();
            }

            // The activity switch runs before the close, and a loaded project is closed only when
            // this task will make the new one active.
            if (_makeActive && _projectManager.IsProjectLoaded)
            {
                _projectManager.CloseCurrentProject();
            }
        }

        public override void DoMain()
        {
            // When _makeActive is set, a null result here or a later DoCancel is what makes
            // DoAfter restore the previous activity.
            _openedProject = _projectManager.OpenProject(_projectFilePath, _makeActive);
        }

        public override void DoAfter()
        {
            if (_makeActive)
            {
                if (_openedProject != null)
                {
                    _openedProject.LogRecentFileActivity();
                }
                else
                {
                    _projectActivitySwitcher.RestorePreviousActivity();
                }
            }
        }


        /// <summary>
        /// Only clears the reference; nothing here asks the project manager to stop the load or
        /// close a project.
        /// </summary>
        public override void DoCancel()
        {
            _openedProject = null;
        }

        #endregion
    }
}
