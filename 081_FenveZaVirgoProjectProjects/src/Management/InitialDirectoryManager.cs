/*
 * Picks the folder an open-file dialog should start in, trying candidates in turn until one
 * exists. The candidates are the grandparent folder of the last path in the recent file list, that
 * folder's parent, the application folder under the user's Personal folder (created if missing),
 * that folder's parent, and finally the Personal folder itself. Each step rewrites the shared
 * _currentDirectoryPath field, which GetInitialDirectory then returns; a failure in any step is
 * logged and treated as a miss.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using FenveZa.ActivityShell.Application.Files;
using FenveZa.Core.OEM;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using NLog;

namespace FenveZa.Virgo.Project.Projects.Management
{
    /// <summary>
    /// Initial Directory Manager
    /// </summary>
    [Export(typeof(IInitialDirectoryManager))]
    internal class InitialDirectoryManager : IInitialDirectoryManager
    {
        #region Fields

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        [Import]
        private IRecentFileManager _recentFileManager;
        /// <summary>
        /// Computed on first use and reused after that.
        /// </summary>
        private string _applicationFolderPath;
        private string _currentDirectoryPath;

        #endregion

        #region IInitialDirectoryManager Members

        /// <summary>
        /// Gets the initial current directory path for the open file explorer. If the projects folder does not exists the method will return the root application directory.
        /// </summary>
        /// <returns>The initial current directory path for the open file explorer.</returns>
        public string GetInitialDirectory()
        {
            if (string.IsNullOrEmpty(_applicationFolderPath))
            {
                _applicationFolderPath = GetApplicationFolderPath();
            }
            // For example, a last path of C:\P\Proj\a.prj makes C:\P the first candidate and C:\
            // the second.
            FindValidInitialDirectory();

            return _currentDirectoryPath;
        }

        #endregion

        #region Private methods

        private void FindValidInitialDirectory()
        {
            // With no usable recent path the first candidate is already the application folder, so
            // the later steps repeat it and its parent before falling back to Personal.
            string projectsFolderPath = GetParentParentPath(GetLastFilePath());
            SaveInitialDirectory(projectsFolderPath);
            if (ValidateCurrentDirectory())
            {
                return;
            }

            ChangeToParentDirectory();
            if (ValidateCurrentDirectory())
            {
                return;
            }

            ChangeToApplicationDirectory();
            if (ValidateCurrentDirectory())
            {
                return;
            }

            ChangeToParentDirectory();
            if (ValidateCurrentDirectory())
            {
                return;
            }

            // Last resort, returned without checking that it exists.
            ChangeToUserDirectory();
        }

        private string GetLastFilePath()
        {
            try
            {
                return _recentFileManager.GetLastPath();
            }
            catch (Exception ex)
            {
                // Any failure reading the recent list counts as having no recent path.
                Logger.Info(ex, "Failed to get file path from recent file manager");
                return null;
            }
        }

        private void SaveInitialDirectory(string projectsFolderPath)
        {
            try
            {
                if (!string.IsNullOrEmpty(projectsFolderPath))
                {
                    _currentDirectoryPath = projectsFolderPath;
                }
                else
                {
                    ChangeToApplicationDirectory();
                }
            }
            catch (Exception ex)
            {
                Logger.Info(ex, "Failed to save initial directory {0}", projectsFolderPath);
                _currentDirectoryPath = null;
            }
        }

        private static string GetParentParentPath(string projectFilePath)
        {
            if (string.IsNullOrEmpty(projectFilePath))
            {
                return null;
            }

            try
            {
                var projectFileFolder = Path.GetDirectoryName(projectFilePath);
                if (string.IsNullOrEmpty(projectFileFolder))
                {
                    return null;
                }

                DirectoryInfo projectsDirectoryInfo = Directory.GetParent(projectFileFolder);
                if(projectsDirectoryInfo == null)
                {
                    return null;
                }

                return projectsDirectoryInfo.FullName;
            }
            catch (Exception ex)
            {
                Logger.Info(ex, "Failed to get parent path");
                return null;
            }
        }

        private static string GetApplicationFolderPath()
        {
            // Leading and trailing dots are stripped from both folder names, giving Personal, then
            // company folder, then application folder.
            char[] charactersToTrim = { '.' };
            string companyFolderName = OEMInfo.CompanyFolderName.Trim(charactersToTrim);
            string applicationFolderName = OEMInfo.ApplicationFolderName.Trim(charactersToTrim);
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), companyFolderName, applicationFolderName);
        }

        private static bool CreateFolder(string folderPath)
        {
            try
            {
                Directory.CreateDirectory(folderPath);
                return true;
            }
            catch (Exception ex) 
            {
                Logger.Info(ex, "Failed to create folder {0}", folderPath);
                return false;
            }
        }

        /// <summary>
        /// An existing folder passes; a missing one passes only when it equals the application
        /// folder path exactly and can be created. Null or empty fails.
        /// </summary>
        private bool ValidateCurrentDirectory()
        {
            try
            {
                if (!string.IsNullOrEmpty(_currentDirectoryPath))
                {
                    if (Directory.Exists(_currentDirectoryPath))
                    {
                        return true;
                    }

                    if (_currentDirectoryPath == _applicationFolderPath)
                    {
                        return CreateFolder(_applicationFolderPath);
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                Logger.Info(ex, "Failed to validate current directory");
                return false;

            }
        }

        private void ChangeToParentDirectory()
        {
            try
            {
                if (!string.IsNullOrEmpty(_currentDirectoryPath))
                {
                    // For a root such as C:\ GetParent returns null, the member access throws, and
                    // the catch clears the path so the next check fails.
                    DirectoryInfo directoryInfo = Directory.GetParent(_currentDirectoryPath);
                    _currentDirectoryPath = directoryInfo.FullName;
                }
            }
            catch (Exception ex)
            {
                Logger.Info(ex, "Failed to change to parent directory");

                _currentDirectoryPath = null;
            }
        }

        private void ChangeToApplicationDirectory()
        {
            _currentDirectoryPath = _applicationFolderPath;
        }

        private void ChangeToUserDirectory()
        {
            _currentDirectoryPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }

        #endregion
    }
}
