using FenveZa.ActivityShell.Application.Files;
using FenveZa.Common.Utils.General;

namespace FenveZa.Virgo.Project.ProjectLandingView.ViewModels
{
    /// <summary>
    /// Exposes the recent file manager for the view to bind to; it is null until Initialise runs.
    /// </summary>
    public class RecentSectionViewModel
    {
        #region Construction ...

        /// <summary>
        /// Initialises a new instance of the
        /// <see cref="RecentSectionViewModel"/> class.
        /// </summary>
        public RecentSectionViewModel()
        {
        }

        #endregion Construction ...

        /// <summary>
        /// Gets or sets the recent file manager.
        /// </summary>
        public IRecentFileManager RecentFileManager
        {
            get;
            private set;
        }

        internal void Initialise(IRecentFileManager recentFileManager)
        {
            // Throws on null, so the view never binds to a missing manager once Initialise has
            // run.
            Requires.NotNull(recentFileManager, "recentFileManager");
            RecentFileManager = recentFileManager;
        }
    }
}
