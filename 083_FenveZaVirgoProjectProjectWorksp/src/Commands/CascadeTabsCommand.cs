using FenveZa.ActivityShell.Commands;
using FenveZa.Virgo.Project.ProjectWorkspace;
using FenveZa.Virgo.Project.ProjectWorkspace.Strings;

namespace FenveZa.Virgo.Project.ProjectWorkspace.Commands
{
    /// <summary>
    /// Command to cascade the project tabs
    /// </summary>
    [ExportCommand("Project")]
    public class CascadeTabsCommand : ArrangeTabsCommand
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the CascadeTabsCommand class.
        /// </summary>
        internal CascadeTabsCommand()
            : base(SR.CascadeTabsCommandLabel, "CascadeTabsCommand", SR.CascadeTabsCommandToolTip)
        {
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Gets the ProjectWindowTab to which this command applies.
        /// </summary>
        public override int ProjectWindowTabIndex
        {
            get
            {
                // Index 100 within the tab ordering.
                return 100;
            }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Applies the new cascade layout.
        /// </summary>
        protected override void ApplyNewLayout()
        {
            // This runs about 150 ms after OnExecute, once the layout mode has changed.
            this.ProjectWorkspace.DockSite.CascadeDocuments();
        }

        #endregion Methods
    }
}
