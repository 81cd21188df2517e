using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Linq;

using FenveZa.Virgo.Project.Projects.Strings;
using FenveZa.Virgo.ProjectActivity.Projects.Management;


namespace FenveZa.Virgo.Project.Projects.Management
{
    /// <summary>
    /// Encapsules a <see cref="IProjectNameGenerator"/>
    /// </summary>
    [Export(typeof(IProjectNameGenerator))]
    public class ProjectNameGenerator : IProjectNameGenerator
    {
        /// <summary>
        /// Holds the default project name
        /// </summary>
        private readonly string _defaultProjectName;

        public ProjectNameGenerator()
		{
            _defaultProjectName = SR.NewProjectName;
		}

        /// <summary>
        /// Generates a unique project name for a new project in the given folder path
        /// </summary>
        /// <param name="parentPath">Path of the parent of the new project path</param>
        /// <returns>A new project name</returns>
        public string GenerateUniqueProjectName(string parentPath)
        {
            #region Parameter check

            if (string.IsNullOrEmpty(parentPath))
                return _defaultProjectName;

            #endregion

            // When the folder is missing there is nothing to clash with, so the bare default name
            // is returned.
            if (!Directory.Exists(parentPath))
                return _defaultProjectName;

            string defaultProjectNameWithoutTask = _defaultProjectName;

            string newProjectName = defaultProjectNameWithoutTask;
            int suffix = 2;
            
            var newDirectoryPath = Directory.GetDirectories(parentPath);
            // The query is lazy, but the folder list was read once above, so every candidate is
            // checked against the same snapshot.
            IEnumerable<DirectoryInfo> newDirectories = newDirectoryPath.Select(dir => new DirectoryInfo(dir));
            IEnumerable<string> names = newDirectories.Select(di => di.Name);

            bool nameExists;

            // The bare default name is tried first, and a numbered name is used only when it is
            // already taken.
            do
            {
                string nameBeingConsidered = newProjectName;
                // Names are compared ignoring case with the invariant culture, so an existing
                // "project" folder blocks "Project" as well.
                nameExists = names.Any(dirName => string.Compare(dirName, nameBeingConsidered, StringComparison.InvariantCultureIgnoreCase) == 0);

                if (nameExists)
                {
                    // The first clash yields "<default> 2", then "<default> 3", and so on until a
                    // free name is found.
                    newProjectName = string.Format(CultureInfo.CurrentCulture, "{0} {1}", defaultProjectNameWithoutTask, suffix);
                    suffix++;
                }
            } while (nameExists);

             return newProjectName;

        }
    }

}
