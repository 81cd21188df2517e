/*
 * Base exception that carries the project it concerns, read back through Project; no message is
 * passed to Exception.
 */
using System;

namespace FenveZa.Virgo.ProjectActivity
{
    public class ProjectException : Exception
    {
        private readonly IProject _project;

        public ProjectException(IProject project)
        {
            _project = project;
        }

        public IProject Project
        {
            get
            {
                return _project;
            }
        }
    }
}
