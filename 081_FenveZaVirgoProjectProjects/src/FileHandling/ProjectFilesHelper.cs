namespace FenveZa.Virgo.Project.Projects.FileHandling
{
    using System;
    using System.IO;

    using FenveZa.Common.Utils.General;
    using FenveZa.Virgo.ProjectActivity.Constants;

    using global::NLog;

    /// <summary>
    /// These static file helpers log errors instead of throwing for folder creation, file copy and
    /// delete.
    /// </summary>
    internal class ProjectFilesHelper
    {
        /// <summary>
        /// Logger
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Copies the specified source path into the target path.
        /// </summary>
        /// <param name="sourceDirectory"> The folder from which to copy files</param>
        /// <param name="targetDirectory"> The folder into which to copy files.</param>
        /// <returns>
        /// True if success, else false.
        /// </returns>
        internal static bool Copy(string sourceDirectory, string targetDirectory)
        {
			Requires.NotNullOrEmpty(sourceDirectory, "sourceDirectory");
			Requires.NotNullOrEmpty(targetDirectory, "targetDirectory");

            // Create the source and target
            var diSource = new DirectoryInfo(sourceDirectory);
            var diTarget = new DirectoryInfo(targetDirectory);

            return CopyAll(diSource, diTarget);
        }

        /// <summary>
        /// Copies all files and subdirectories.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="target">The target.</param>
        /// <returns>False if the target folder could not be created, else true.</returns>
        internal static bool CopyAll(DirectoryInfo source, DirectoryInfo target)
        {
            // A target that cannot be created is the only failure reported through the return
            // value.
            if (!Directory.Exists(target.FullName))
            {
                try
                {
                    Directory.CreateDirectory(target.FullName);
                }
                catch (Exception e)
                {
                    Logger.Error(e, "Error creating folder {0}", target.FullName);
                    return false;
                }
            }

            // Copy the files into the target directory
            foreach (var fi in source.GetFiles())
            {
                try
                {
                    // Existing files are overwritten. A failed copy is logged and skipped, so true
                    // can still mean a partial copy.
                    fi.CopyTo(Path.Combine(target.ToString(), fi.Name), true);
                }
                catch (Exception e)
                {
                    Logger.Error(e, "Error Copying {0}\\{1}", target.FullName, fi.Name);
                }
            }

            // Copy any subdirectories
            foreach (var diSourceSubDir in source.GetDirectories())
            {
                // Create the target subdirectory
                var nextTargetSubDir = target.CreateSubdirectory(diSourceSubDir.Name);
                CopyAll(diSourceSubDir, nextTargetSubDir);
            }

            return true;
        }

        /// <summary>
        /// Removes the project file.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="projectname">The projectname.</param>
        /// <returns>
        ///   <c>True</c> if success; otherwise <c>False</c>.
        ///   </returns>
        internal static bool RemoveProjectFile(string path, string projectname)
        {
            bool retVal = false;

            // The path is folder plus name plus extension. For "C:\P" and "Motor" this gives
            // "C:\P\Motor.ext".
            var projectFile = new FileInfo(Path.Combine(path, projectname + FilePaths.DefaultProjectFileExtension));
            // A missing file returns false, the same value as a failed delete.
            if (projectFile.Exists)
            {
                try
                {
                    projectFile.Delete();
                    retVal = true;
                }
                catch (Exception e)
                {
                    Logger.Error(e, "Error removing project file");
                }
            }

            return retVal;
        }
    }
}
