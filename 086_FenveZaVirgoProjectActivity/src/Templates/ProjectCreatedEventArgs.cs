/*
 * Reports the outcome of creating a project: the project, whether it was OK and whether it was
 * cancelled, all fixed at construction. The constructor takes ok before wasCancelled.
 */
using System;

namespace FenveZa.Virgo.ProjectActivity.Templates
{
    public class ProjectCreatedEventArgs : EventArgs
    {
        public ProjectCreatedEventArgs(IProject project, bool ok, bool wasCancelled)
        {
            Project = project;
            Cancelled = wasCancelled;
            OK = ok;
        }

        public IProject Project
        {
            get;
            private set;
        }

        public bool Cancelled
        {
            get;
            private set;
        }

        public bool OK
        {
            get;
            private set;
        }
    }
}
