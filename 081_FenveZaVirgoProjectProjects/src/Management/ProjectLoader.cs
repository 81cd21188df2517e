namespace FenveZa.Virgo.Project.Projects.Management
{
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Linq;

    using FenveZa.Common.Utils.General;
    using FenveZa.Core;
    using FenveZa.Virgo.ProjectActivity;
    using FenveZa.Virgo.ProjectActivity.Archiving;
    using FenveZa.Virgo.ProjectActivity.Projects.Management;

    /// <summary>
    /// Entity that handles loading of a project.
    /// </summary>
    internal class ProjectLoader
    {
        #region MEF Fields

        /// <summary>
        /// The project factory.
        /// </summary>
        [Import]
        private IProjectFactory _projectFactory = null;

        /// <summary>
        /// The archive manager.
        /// </summary>
        [Import]
        private IArchiveManager _archiveManager = null;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectLoader"/> class.
        /// </summary>
        public ProjectLoader()
        {
            // ProjectLoader is created with new rather than through MEF, so its imports are filled
            // in by hand here.
            IoC.SatisfyImports(this);
        }

        /// <summary>
        /// Loads the specified path.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>A <see cref="IProject"/> instance.</returns>
        public IProject Load(string path)
        {
            Requires.NotNullOrEmpty(path, "path");

            IProject returnProject;
            // A non-null archiver means the path is an archive. Otherwise the path is treated as a
            // project file.
            var archiver = _archiveManager.GetProjectArchiver(path);
            if (archiver != null)
            {
                returnProject = this.LoadFromArchive(path, archiver);

                // Load the project file.
                if (archiver.Project == null)
                {
                    // If the archive gave no project, the first project file found in its unpacked
                    // folder is loaded instead. When nothing is found, the result from
                    // LoadFromArchive stays as it is, which may be null.
                    string projectFile = GetProjectFile(archiver.ProjectDirectory);
                    if (!string.IsNullOrEmpty(projectFile))
                    {
                        returnProject = _projectFactory.CreateProjectFromFiles(projectFile, archiver);
                    }
                }
            }
            else
            {
                returnProject = _projectFactory.CreateProjectFromFiles(path);
            }

            return returnProject;
        }

        /// <summary>
        /// Loads the project from project archive. 
        /// Returns null if loading of the project fails.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="projectArchiver">The project archiver.</param>
        /// <returns>A <see cref="IProject"/> instance.</returns>
        private IProject LoadFromArchive(string path, IProjectArchiver projectArchiver)
        {
            IProject returnProject = null;
            // Any result other than Success gives null.
            if (projectArchiver.Load(path) == ProjectArchiveLoadResult.Success)
            {
                // Load the project file.
                if (projectArchiver.Project == null)
                {
                    string projectFile = GetProjectFile(projectArchiver.ProjectDirectory);
                    if (!string.IsNullOrEmpty(projectFile))
                    {
                        returnProject = _projectFactory.CreateProjectFromFiles(projectFile, projectArchiver);
                    }
                }
                else
                {
                    returnProject = projectArchiver.Project;
                }
            }

            return returnProject;
        }

        /// <summary>
        /// Gets the project file.
        /// </summary>
        /// <param name="projectFolderPath">The project folder path.</param>
        /// <returns>A string indicating the project file path.</returns>
        private static string GetProjectFile(string projectFolderPath)
        {
            var projectDirectory = new DirectoryInfo(projectFolderPath);
            if (projectDirectory.Exists)
            {
                // Only the top folder is searched. If several project files exist, whichever the
                // file system lists first is taken.
                var projectfilePath = projectDirectory.GetFiles("*" + ProjectManager.DefaultProjectFileExtension, SearchOption.TopDirectoryOnly).FirstOrDefault();

                return projectfilePath != null ? projectfilePath.FullName : null;
            }

            return null;
        }
    }
}
