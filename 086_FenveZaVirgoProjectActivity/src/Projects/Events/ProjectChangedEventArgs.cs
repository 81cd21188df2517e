using System;

namespace FenveZa.Virgo.ProjectActivity.Projects.Events
{
    /// <summary>
    /// Event arguments for when the current project changes.
    /// </summary>
    public class ProjectChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The project that was current before the change.
        /// </summary>
        public IProject OldProject { get; private set; }

        /// <summary>
        /// The project that is current after the change.
        /// </summary>
        public IProject NewProject { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectChangedEventArgs"/> class.
        /// </summary>
        public ProjectChangedEventArgs(IProject oldProject, IProject newProject)
        {
            OldProject = oldProject;
            NewProject = newProject;
        }
    }
}
