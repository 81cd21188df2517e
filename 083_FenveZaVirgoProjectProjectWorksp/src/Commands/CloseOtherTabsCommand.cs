using System.Linq;

using QuaneniaSoftware.Windows.Controls.Docking;

using FenveZa.ActivityShell.Commands;
using FenveZa.UICommon.WPFCustomControls;
using FenveZa.Virgo.Project.ProjectWorkspace.Strings;

namespace FenveZa.Virgo.Project.ProjectWorkspace.Commands
{
    /// <summary>
    /// CloseOtherTabsCommand class.
    /// Closes all currently opened tabs, except for the active tab.
    /// </summary>
    [ExportCommand("Project")]
    public class CloseOtherTabsCommand : CloseTabsCommand
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CloseOtherTabsCommand"/> class.
        /// </summary>
        internal CloseOtherTabsCommand()
            : base(SR.CloseOtherTabsCommandLabel, "CloseOtherTabsCommand", SR.CloseOtherTabsCommandToolTip)
        {
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets the position of the command in the Project Tab.
        /// </summary>
        /// <value>
        /// The 'times 100' number reveals our order requirement for this command in the layout.
        /// </value>
        public override int ProjectWindowTabIndex
        {
            get
            {
                // Lowest index in the Arrange group, so this command is listed before Close All
                // Tabs (200).
                return 100;
            }
        }
        #endregion

        #region Command implementation
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="commandContext">Context describing where the command is being invoked from.</param>
        protected override void OnExecute(CommandContext commandContext)
        {
            using (new WaitCursor())
            {
                // The active window may not be a DocumentWindow or may be null; with null the
                // filter below keeps every window, so all tabs would be closed.
                var activeTab = ProjectWorkspace.ActiveDocumentWindow as DocumentWindow;
                var tabsToClose = new DocumentWindowCollection();

                // Materialised into a new collection so that closing windows does not change the
                // sequence being enumerated.
                tabsToClose.AddRange(ProjectWorkspace.DockSite.DocumentWindows.Where(w => !w.Equals(activeTab)));

                CloseTabs(tabsToClose);
            }
        }
        /// <summary>
        /// Determines whether this command can be executed.
        /// </summary>
        /// <param name="commandContext">Context in which the command is being queried about its state.</param>
        /// <returns>
        /// <c>true</c> if this command can be executed in the current context; otherwise, <c>false</c>.
        /// </returns>
        protected override bool OnCanExecute(CommandContext commandContext)
        {
            // Needs at least two document windows: with only one there is nothing besides the
            // active tab to close.
            return ProjectWorkspace.DockSite.DocumentWindows.Count() > 1;
        }
        #endregion
    }
}
