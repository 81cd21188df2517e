using FenveZa.ActivityShell.Commands;
using FenveZa.Virgo.Project.ProjectWorkspace.Strings;

namespace FenveZa.Virgo.Project.ProjectWorkspace.Commands
{
    /// <summary>
    /// TileTabsVerticallyCommand class.
    /// Tile the document tabs so each one appears stacked vertically, one right of the other.
    /// </summary>
    [ExportCommand("Project")]
    public class TileTabsVerticallyCommand : ArrangeTabsCommand
    {
        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="TileTabsVerticallyCommand" /> class.</summary>
        internal TileTabsVerticallyCommand()
            : base(SR.TileTabsVerticallyCommandLabel, 
                  "TileTabsVerticallyCommand", 
                  SR.TileTabsVerticallyCommandToolTip)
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
                // Listed after Tile Horizontally (200).
                return 300;
            }
        }

        #endregion

        /// <summary>
        /// Applies the new layout.
        /// </summary>
        protected override void ApplyNewLayout()
        {
            // Tiling is delegated to the dock site in the same way as the horizontal variant.
            ProjectWorkspace.DockSite.TileDocumentsVertically();
        }
    }
}
