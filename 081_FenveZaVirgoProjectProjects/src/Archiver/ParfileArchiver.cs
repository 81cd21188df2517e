/*
 * Lets the project system open a parameter file by wrapping it in a newly created, empty project.
 * The archiver is exported for composition and recognises files by their extension. On Load it
 * asks the project factory for a uniquely named project in the default new-project directory, then
 * has the drive factory build a drive from the file and adds that drive to the project. Saving is
 * not supported. After a successful Load, the new project and its working directory are exposed
 * through Project and ProjectDirectory.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using FenveZa.Files;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Archiving;
using FenveZa.Virgo.ProjectActivity.Drives.Management;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Virgo.Project.Projects.Strings;

namespace FenveZa.Virgo.Project.Projects.Archiver
{
    [Export(typeof(IProjectArchiver))]
    public class ParfileArchiver : IProjectArchiver
    {
        #region Import services and managers
        /// <summary>
        /// Both factories are resolved lazily, on the first use of Value inside Load.
        /// </summary>
        [Import]
        private Lazy<IDriveFactory> _driveFactory;
        [Import]
        private Lazy<IProjectFactory> _projectFactory;
        #endregion

        #region IProjectArchiver
        public bool ReadOnly
        {
            get { return false; }
        }

        public bool CanLoad
        {
            get { return true; }
        }

        public bool CanSave
        {
            get { return false; }
        }

        public bool DeleteWorkingDirectoryOnClose
        {
            get { return false; }
        }

        public ReadOnlyCollection<string> FileExtensionFilters
        {
            get { return new ReadOnlyCollection<string>(new List<string> {ParameterFileExtensions.ParameterFileFilterText}); }
        }

        public int DefaultFileExtensionFilterIndex
        {
            get { return 0; }
        }

        public string Name { get { return SR.ParfileArchiverName; } }

        /// <summary>
        /// Matches only on how the file name ends, ignoring case under the current culture; the
        /// file's contents are not inspected.
        /// </summary>
        public bool IsFileRecognised(string filename)
        {
            return filename.EndsWith(ParameterFileExtensions.ParameterFile, StringComparison.CurrentCultureIgnoreCase);
        }

        public void Save(IProject project)
        {
            throw new NotSupportedException();
        }

        public ProjectArchiveLoadResult Load(string filename)
        {
            try
            {
                var result = ProjectArchiveLoadResult.NoError;

                string suggestedProjectName = _projectFactory.Value.GenerateUniqueProjectName(_projectFactory.Value.DefaultNewProjectDirectory);
                IProject project = _projectFactory.Value.CreateEmptyProject(_projectFactory.Value.DefaultNewProjectDirectory, suggestedProjectName, false);
                // A null drive means the file could not be turned into a drive, so Load returns
                // FatalError before the project gets a drive and before Project and
                // ProjectDirectory are set.
                var drive = _driveFactory.Value.CreateDrive(project, filename);
                
                if (drive == null)
                {
                    return ProjectArchiveLoadResult.FatalError;
                }
                project.AddDrive(drive);

                Project = project;
                ProjectDirectory = project.WorkingDirectory;

                return result;
            }
            catch
            {
                // Any exception from the factories or from AddDrive is reported as FatalError
                // instead of reaching the caller.
                return ProjectArchiveLoadResult.FatalError;
            }
        }

        public IProject Project { get; set; }
        public string ProjectDirectory { get; set; }
        #endregion
    }
}
