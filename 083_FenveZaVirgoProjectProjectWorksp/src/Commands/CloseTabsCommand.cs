using QuaneniaSoftware.Windows.Controls.Docking;

using FenveZa.Virgo.ProjectActivity.Workspace.Commands;

namespace FenveZa.Virgo.Project.ProjectWorkspace.Commands
{
    /// <summary>
    /// CloseTabsCommand class, helper class
    /// Closes the currently passed in document tabs.
    /// </summary>
    public abstract class CloseTabsCommand : TabsCommand
    {
        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="CloseTabsCommand" /> class.</summary>
        protected CloseTabsCommand(string text, string name, string tooltip)
            : base(text, name, typeof(CloseTabsCommand), tooltip)
        {
        }

        #endregion

        #region IRibbonProjectWindowsTabCommand members

        /// <summary>
        /// Gets the ProjectWindowTabGroup that the command lives under.
        /// </summary>
        /// <value>
        /// The group that this command should appear under on the ribbon.
        /// </value>
        public override ProjectWindowTabGroup ProjectWindowTabGroup
        {
            get
            {
                // Both close commands share the Arrange group; their relative order comes from
                // each subclass's ProjectWindowTabIndex.
                return ProjectWindowTabGroup.Arrange;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Closes the specified tabs.
        /// </summary>
        /// <param name="tabs">The tabs.</param>
        protected void CloseTabs(DocumentWindowCollection tabs)
        {
            // Callers pass a snapshot collection, not DockSite.DocumentWindows itself, because
            // each Close removes the window from the dock site.
            foreach (var dockWindow in tabs)
            {
                dockWindow.Close();
            }
        }

        #endregion
    }
}
