using System;
using FenveZa.Virgo.ProjectActivity.Projects.Events;
using FenveZa.Virgo.ProjectActivity.Drives.Management;

namespace FenveZa.Virgo.ProjectActivity.Projects.Management
{
    /// <summary>
    /// Owns the current project and its lifecycle. CurrentProject is null when no project is
    /// loaded.
    /// </summary>
    public interface IProjectManager
    {
        #region Properties

        //! Sets or returns the default directory that new projects are saved in
        string DefaultNewProjectDirectory { get; set; }

        //! Returns the current project - managed by ProjectFactory, or NULL if none loaded
        IProject CurrentProject { get; set; }

        /// <summary>
        /// True when CurrentProject is not null.
        /// </summary>
        bool IsProjectLoaded { get; }

        IDriveFactory DriveFactory { get; }

        #endregion

        #region Events

        // Called when we have a new current project - AFTER CurrentProject has changed
        event EventHandler<ProjectChangedEventArgs> CurrentProjectChanged;

        #endregion

        // called by bootstrapper, used to set the run mode for unit testing
        void Initialise();
        #region Methods       

        /// <summary>
        /// Opens the specified project 
        /// </summary>
        /// <param name="path">Path to the project to open</param>
        /// <param name="makeActive">if true, sets this as the active project</param>
        /// <returns>The opened project</returns>
        IProject OpenProject(string path, bool makeActive);

        //! Forcefully closes the current project
        bool CloseCurrentProject();

        /// <summary>
        /// Closes the current project and opens it again. Returns whether this succeeded.
        /// </summary>
        bool ReloadCurrentProject();

        /// <summary>
        /// Reports whether path holds a project.
        /// </summary>
        bool IsProjectDirectory(string path);
        #endregion
    }
}
