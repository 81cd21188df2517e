using FenveZa.ActivityShell.Commands;
using FenveZa.Virgo.Project.ProjectWorkspace.Strings;

namespace FenveZa.Virgo.Project.ProjectWorkspace.Commands
{
    /// <summary>
    /// TileTabsHorizontallyCommand class.
    /// Tile the document tabs so each one appears stacked horizontally, one above the other.
    /// </summary>
    [ExportCommand("Project")]
    public class TileTabsHorizontallyCommand : ArrangeTabsCommand
    {
        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="TileTabsHorizontallyCommand" /> class.</summary>
        internal TileTabsHorizontallyCommand()
            : base(SR.TileTabsHorizontallyCommandLabel, 
                  "TileTabsHorizontallyCommand", 
                  SR.TileTabsHorizontallyCommandToolTip)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the order index of this command; The lower the number, the higher the header will show.
        /// </summary>
        /// <value>
        /// The project window tab index.
        /// </value>
        public override int ProjectWindowTabIndex
        {
            get
            {
                // Placed between the close commands and Tile Vertically (300) in its group.
                return 200;
            }
        }

        #endregion

        /// <summary>
        /// Applies the new layout.
        /// </summary>
        protected override void ApplyNewLayout()
        {
            // Tiling is delegated to the dock site; how the existing windows are rearranged is
            // decided there.
            ProjectWorkspace.DockSite.TileDocumentsHorizontally();
        }
    }
    
}
