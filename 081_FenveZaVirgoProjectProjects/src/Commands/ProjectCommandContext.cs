/*
 * Adds a project reference to the shell's command context, set once at construction alongside
 * context, sender and parameter, and exposed read-only.
 */
using FenveZa.ActivityShell.Commands;

namespace FenveZa.Virgo.Project.Projects.Commands
{
    public class ProjectCommandContext : CommandContext
    {
        #region privates

        private readonly FenveZa.Virgo.ProjectActivity.IProject _project;

        #endregion

        #region constructor

        /// <summary>
        /// With this constructor, Project stays null, so callers must check it before use.
        /// </summary>
        public ProjectCommandContext() { }

        public ProjectCommandContext(string context, object sender, object parameter, FenveZa.Virgo.ProjectActivity.IProject project)
            : base(context, sender, parameter)
        {
            _project = project;
        }
                #endregion

        #region Properties

        /// <summary>
        /// There is no setter, and the field is readonly, so the project cannot change after
        /// construction.
        /// </summary>
        public FenveZa.Virgo.ProjectActivity.IProject Project {
            get {
                return _project;
            }
        }
        #endregion
    }
}
