using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Commands;
using FenveZa.UICommon.WPFCustomControls;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Virgo.Project.Projects.Strings;

namespace FenveZa.Virgo.Project.Projects.Commands
{
    /// <summary>
    /// Manages a command for closing a project.
    /// </summary>
    [ExportCommand("Project")]
    public class CloseProjectCommand : ProjectCommand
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

        #endregion

        #region Constructors

        /// <summary>
        /// The image is loaded from "/Images/CloseProjectCommand.png" by the base constructor.
        /// </summary>
        public CloseProjectCommand()
            : base(SR.CloseProjectCommandText, "CloseProjectCommand", typeof(ProjectCommand),
                   SR.CloseProjectCommandDescription)
        {
        }

        #endregion
        /// <summary>
        /// Sort indexes order the project commands: create 100, open 200, close 300.
        /// </summary>
        public override int SortIndex
        {
            get { return 300; }
        }
        public override string KeyTipAccessText
        {
            get { return "C"; }
        }

        #region Command logic

        /// <summary>
        /// This property indicates whether the command should appear in a ribbon context.
        /// </summary>
        protected override bool OnIsAvailable(CommandContext commandContext)
		{
            // Shown only when the context parameter is a project.
            return commandContext != null && commandContext.Parameter is IProject;
		}

        /// <summary>
        /// This property determines if a command can execute.
        /// </summary>
        protected override bool OnCanExecute(CommandContext commandContext)
		{
            // Enabled whenever some project is loaded, whichever project the context carries.
            return _projectManager.IsProjectLoaded;
		}

		protected override void OnExecute(CommandContext commandContext)
		{
            // The wait cursor stays until closing returns, including when it throws.
            using(new WaitCursor())
            {
                _projectManager.CloseCurrentProject();
            }
		}

		#endregion
	}
}
