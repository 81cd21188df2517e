namespace FenveZa.Virgo.Project.Drives.Commands
{
    using System.ComponentModel.Composition;

    using FenveZa.Common.Utils;
    using FenveZa.Services.Devices;
    using FenveZa.Virgo.ProjectActivity;
    using FenveZa.Virgo.ProjectActivity.Projects.Commands;
    using FenveZa.Virgo.ProjectActivity.Projects.Management;

    using NLog;

    /// <summary>
    ///     Import drive command class represents drive import to project.
    /// </summary>
    public abstract class ImportDrivesCommand : DeviceCommand, IRibbonProjectTabCommand
    {
        /// <summary>
        ///     Logger for this command.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        ///     The project manager field.
        /// </summary>
        [Import]
        private IProjectManager _projectManager;

        /// <summary>
        /// The label, name and tooltip are passed through unchanged; the name also selects the
        /// icon.
        /// </summary>
        protected ImportDrivesCommand(string label, string name, string tooltip)
            : base(label, name, typeof(DeviceCommand), tooltip)
        {
            // The icon file is picked by the command name, so a command named "ImportX" needs
            // "/Images/ImportX.png" in this assembly; renaming a command without renaming its
            // image breaks the icon.
            var imageUrl = string.Format("/Images/{0}.png", name);
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri(imageUrl);
        }

        /// <summary>
        ///     Gets the project manager.
        /// </summary>
        /// <value>The project manager.</value>
        protected IProjectManager ProjectManager
        {
            get
            {
                return _projectManager;
            }
        }

        /// <summary>
        ///     Gets a value indicating whether this drives has an image.
        /// </summary>
        /// <value><c>true</c> if this devices has an image; otherwise, <c>false</c>.</value>
        /// <remarks>Always set to true.</remarks>
        public override bool HasImage
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        ///     Called to determine if the command is available.
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        /// <returns><c>true</c> if the command is available; otherwise, <c>false</c>.</returns>
        protected override bool OnisAvailable(DeviceCommandContext commandContext)
        {
            // A null context means the command is queried outside any selection, such as from the
            // ribbon itself, so it is offered; otherwise only a project parameter qualifies.
            if (commandContext == null
                || commandContext.Parameter is IProject)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///     Determines whether the current project is open and editable.
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        /// <returns><c>true</c> if the current project can be edited; otherwise, <c>false</c>.</returns>
        protected override bool OnCanExecute(FenveZa.ActivityShell.Commands.CommandContext commandContext)
        {
            // The project manager is set by MEF import after construction, so this must not run
            // before composition has completed.
            var currentProject = ProjectManager.CurrentProject;
            // Having a project open is not enough: a read-only project must keep the import
            // disabled.
            return currentProject != null && currentProject.IsEditable;
        }

        #region IRibbonProjectTabCommand Implementation

        /// <summary>
        ///     Gets the group where this command is to be displayed.
        /// </summary>
        /// <value>The tab group.</value>
        public ProjectTabGroup ProjectTabGroup
        {
            // Every derived import command is placed in the same ribbon group.
            get { return ProjectTabGroup.TuningAndAdjustment; }
        }

        #endregion // IRibbonProjectTabCommand Implementation
    }
}
