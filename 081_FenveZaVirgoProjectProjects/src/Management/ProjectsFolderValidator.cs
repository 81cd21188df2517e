using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using NLog;

namespace FenveZa.Virgo.Project.Projects.Management
{
    /// <summary>
    /// The projects folder validator.
    /// </summary>
    [Export(typeof(IProjectsFolderValidator))]
    public class ProjectsFolderValidator : IProjectsFolderValidator
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Validates the specified projects folder path.
        /// </summary>
        /// <param name="projectsFolderPath">The projects folder path.</param>
        /// <returns>
        ///   <see cref="ProjectsFolderValidationResult"/>.
        /// </returns>
        public ProjectsFolderValidationResult Validate(string projectsFolderPath)
        {
            if (IsEmpty(projectsFolderPath))
            {
                return ProjectsFolderValidationResult.IsNullOrEmpty;
            }

            if (!DoesFolderExist(projectsFolderPath))
            {
                return ProjectsFolderValidationResult.DoesNotExist;
            }

            if (IsReadonlyFolder(projectsFolderPath))
            {
                return ProjectsFolderValidationResult.DoesNotHaveWritePermission;
            }

            return ProjectsFolderValidationResult.Valid;
        }

        /// <summary>
        /// Determines whether the specified folder path is empty.
        /// </summary>
        /// <param name="projectsFolderPath">The folder path.</param>
        /// <returns>True if the specified folder path is empty, false otherwise.</returns>
        private static bool IsEmpty(string projectsFolderPath)
        {
            // Whitespace-only paths count as empty.
            return projectsFolderPath == null || string.IsNullOrEmpty(projectsFolderPath.Trim());
        }

        /// <summary>
        /// Determines whether the specified folder exists.
        /// </summary>
        /// <param name="folderPath">The folder path.</param>
        /// <returns>True if the specified folder exists, false otherwise.</returns>
        private static bool DoesFolderExist(string folderPath)
        {
            try
            {
                return Directory.Exists(folderPath);
            }
            catch (Exception ex)
            {
                Logger.Info(ex, "Failed to check whether folder exists");
                return false;
            }
        }

        /// <summary>
        /// Determines whether the specified folder is readonly.
        /// </summary>
        /// <param name="folderPath">The folder path.</param>
        /// <returns>True if the specified folder is readonly, false otherwise.</returns>
        private static bool IsReadonlyFolder(string folderPath)
        {
            try
            {
                var isAllowed = false;
                var isDenied = false;
                var identity = WindowsIdentity.GetCurrent();
                // Includes inherited rules; the ids come as SecurityIdentifier values.
                var rules = Directory.GetAccessControl(folderPath).GetAccessRules(true, true, typeof(SecurityIdentifier));

                foreach (FileSystemAccessRule rule in rules)
                {
                    // A rule only counts if it alone grants all three rights, e.g. a rule with
                    // only Write is ignored.
                    var hasRequiredRights = ((FileSystemRights.Write | FileSystemRights.CreateDirectories | FileSystemRights.CreateFiles) & rule.FileSystemRights) == (FileSystemRights.Write | FileSystemRights.CreateDirectories | FileSystemRights.CreateFiles);
                    if (!hasRequiredRights)
                    {
                        continue;
                    }

                    if (!rule.IdentityReference.Equals(identity.User) && (identity.Groups == null || !identity.Groups.Contains(rule.IdentityReference)))
                    {
                        continue;
                    }

                    switch (rule.AccessControlType)
                    {
                        case AccessControlType.Allow:
                            isAllowed = true;
                            break;
                        case AccessControlType.Deny:
                            isDenied = true;
                            break;
                    }
                }
                // Writable only when some rule for the current user or one of its groups allows
                // and none denies.
                return !isAllowed | isDenied;
            }
            catch (Exception ex)
            {
                Logger.Info(ex, "Failed to determine whether folder is readonly");
                // Any failure reading the access rules is reported as not writable.
                return true;
            }
        }
    }
}
