using FenveZa.ActivityShell.Commands;
using FenveZa.Core;
using FenveZa.Core.Data;
using FenveZa.Transfers;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Projects.Commands;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using System.ComponentModel.Composition;

namespace FenveZa.Virgo.Project.Drives.Commands
{
    /// <summary>
    /// Base command for launching an advanced transfer window
    /// </summary>
    public abstract class AdvancedTransferCommand : Command, IRibbonProjectTabCommand
    {
        #region Fields

        /// <summary>
        /// Retrieves the project manager object. 
        /// </summary>
        [Import]
        private IProjectManager _projectManager;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AdvancedTransferCommand"/> class.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="name">The name.</param>
        /// <param name="tooltip">The tooltip.</param>
        protected AdvancedTransferCommand(string text, string name, string tooltip)
            : base(text, name, typeof(Command), tooltip)
        {
        }

        #endregion Constructor

        #region IRibbonProjectTabCommand

        /// <summary>
        /// Gets the project tab group.
        /// </summary>
        /// <value>The project tab group.</value>
        public ProjectTabGroup ProjectTabGroup
        {
            get { return ProjectTabGroup.Normal; }
        }

        #endregion IRibbonProjectTabCommand

        #region Command Members
        /// <summary>
        /// Gets the transfer direction.
        /// </summary>
        /// <value>The transfer direction.</value>
        protected abstract TransferDirection TransferDirection
        {
            get;
        }

        /// <summary>
        /// Executes the attached command.
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        protected override void OnExecute(CommandContext commandContext)
        {
            // The dialog opens only when the current project is a CTItem. For any other project
            // type the command does nothing, even when it can execute.
            if (_projectManager.CurrentProject is CTItem proj)
            {
                IAdvancedTransferDialog dlg = IoC.GetInstance<IAdvancedTransferDialog>();
                dlg.ShowDialog(proj, TransferDirection);
            }
        }

        /// <summary>
        /// Determines whether the specified command context is available.
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        /// <returns><c>true</c> if the specified command context is available; otherwise, <c>false</c>.</returns>
        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            // Availability depends on the context parameter, while CanExecute depends on the
            // current project. The two checks may refer to different projects.
            return commandContext != null && commandContext.Parameter is IProject;
        }

        /// <summary>
        /// Determine whether the command can be invoked.
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        /// <returns><c>true</c> if the command is available for the parameter object, otherwise <c>false</c></returns>
        protected override bool OnCanExecute(CommandContext commandContext)
        {
            IProject p = _projectManager.CurrentProject;
            // Needs an editable project with at least one device, because a transfer with no
            // devices has nothing to move.
            return (p != null && p.IsEditable && p.NumberOfDevices > 0);
        }
        #endregion
    }
}
