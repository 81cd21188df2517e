using QuaneniaSoftware.Windows.Controls.Docking;

using FenveZa.ActivityShell.Commands;
using FenveZa.UICommon.WPFCustomControls;
using FenveZa.Virgo.Project.ProjectWorkspace.Strings;

namespace FenveZa.Virgo.Project.ProjectWorkspace.Commands
{
    /// <summary>
    /// CloseAllTabsCommand class.
    /// Closes all currently opened document tabs.
    /// </summary>
    [ExportCommand("Project")]
    public class CloseAllTabsCommand : CloseTabsCommand
    {
        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="CloseAllTabsCommand" /> class.</summary>
        internal CloseAllTabsCommand()
            : base(SR.CloseAllTabsCommandLabel, "CloseAllTabsCommand", SR.CloseAllTabsCommandToolTip)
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
                // Sorts after Close Other Tabs (100) in the same Arrange group, so the two close
                // commands appear in that order.
                return 200;
            }
        }

        #endregion

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="commandContext">Context describing where the command is being invoked from.</param>
        protected override void OnExecute(CommandContext commandContext)
        {
            using (new WaitCursor())
            {
                // The windows are copied into a separate collection before closing, because
                // closing a window removes it from DocumentWindows and enumerating that live
                // collection while closing would change it mid-loop.
                var allTabs = new DocumentWindowCollection();
                allTabs.AddRange(ProjectWorkspace.DockSite.DocumentWindows);

                // Enablement comes from the base check, so this only runs when at least one
                // document window is open.
                CloseTabs(allTabs);
            } 
        }
    }
}
