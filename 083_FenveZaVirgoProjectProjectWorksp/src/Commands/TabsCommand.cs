using System.Linq;

using QuaneniaSoftware.Windows.Controls.Docking;

using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Commands.Ribbon;
using FenveZa.ActivityShell.UI.Ribbon;
using FenveZa.Core;
using FenveZa.Virgo.Project.ProjectWorkspace.ViewModels;
using FenveZa.Virgo.ProjectActivity.Workspace.Commands;

namespace FenveZa.Virgo.Project.ProjectWorkspace.Commands
{
    /// <summary>
    /// TabsCommand class, base class for any tabbing commands.
    /// </summary>
    public abstract class TabsCommand : Command, IRibbonProjectWindowsTabCommand
    {
        private ProjectWorkspaceViewModel _projectWorkspace;

        #region Constructors

        /// <summary>Initializes the TabsCommand</summary>
        /// <param name="text">The text.</param>
        /// <param name="name">The name.</param>
        /// <param name="ownerType">The owner type.</param>
        /// <param name="tooltip">The tooltip.</param>
        protected TabsCommand(string text, string name, System.Type ownerType, string tooltip)
            : base(text, name, ownerType, tooltip)
        {
        }

        #endregion
        /// <summary>
        /// Gets the ProjectWindowTabGroup that the command lives under.
        /// </summary>
        /// <value>
        /// The group that this command should appear under on the ribbon.
        /// </value>
        public abstract ProjectWindowTabGroup ProjectWindowTabGroup { get; }

        /// <summary>
        /// Gets the project window tabindex.
        /// </summary>
        /// <value>
        /// The project window tabindex.
        /// </value>
        public abstract int ProjectWindowTabIndex { get; }

        #region Properties

        /// <summary>
        /// Resolved lazily on first use and then cached, so the view model is looked up from IoC
        /// only once per command instance.
        /// </summary>
        internal ProjectWorkspaceViewModel ProjectWorkspace
        {
            get 
            {
                if (_projectWorkspace == null)
                {
                    // Every command deriving from this class obtains the view model through this
                    // lookup rather than having it injected.
                    _projectWorkspace = IoC.GetInstance<ProjectWorkspaceViewModel>();
                }

                return _projectWorkspace;
            }
        }

        #endregion


        #region Command implementation

        /// <summary>
        /// Determines whether this command can be executed.
        /// </summary>
        /// <param name="commandContext">Context in which the command is being queried about its state.</param>
        /// <returns>
        /// <c>true</c> if this command can be executed in the current context; otherwise, <c>false</c>.
        /// </returns>
        protected override bool OnCanExecute(CommandContext commandContext)
        {
            // Default enablement for every tabs command: at least one document window must be
            // open. Subclasses may narrow this, as Close Other Tabs does.
            return ProjectWorkspace.DockSite.DocumentWindows.Any();
        }

        #endregion
    }
}
