/*
 * Chooses, from the archivers supplied by MEF composition, the one that handles a given file, and
 * gathers the file dialog filters they offer. Archivers are tried in the order of the imported
 * array, so when more than one recognises a file the earliest wins.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using FenveZa.Common.Utils.General;
using FenveZa.Virgo.ProjectActivity.Archiving;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using NLog;

namespace FenveZa.Virgo.Project.Projects.Management
{
    /// <summary>
    /// The archive manager.
    /// </summary>
    [Export(typeof(IArchiveManager))]
    class ArchiveManager : IArchiveManager
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Filled by the composition container with every exported IProjectArchiver; it stays null
        /// until imports are satisfied.
        /// </summary>
        [ImportMany(typeof(IProjectArchiver))]
        private IProjectArchiver[] _projectArchivers;

        /// <summary>
        /// Gets the project archiver.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <returns>The archiver.</returns>
        public IProjectArchiver GetProjectArchiver(string filename)
        {
            Requires.NotNullOrEmpty(filename, nameof(filename));

            IProjectArchiver archiver = null;
            // A file that does not exist returns null without any archiver being asked.
            if (File.Exists(filename))
            {
                foreach (var projectArchiver in _projectArchivers)
                {
                    // An archiver that throws while probing is logged and passed over, so one
                    // failing archiver does not stop the others from being tried.
                    try
                    {
                        if (projectArchiver.IsFileRecognised(filename))
                        {
                            archiver = projectArchiver;
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Info(ex, "Archiver failed to determine whether file is recognised");
                    }
                }
            }

            // Null when the file is missing or no archiver recognises it.
            return archiver;
        }

        /// <summary>
        /// Gets the file extension filters.
        /// </summary>
        /// <returns>
        /// Collection of file extension filters.
        /// </returns>
        public string[] GetFileExtensionFilters()
        {
            var extensionFilters = new List<string>();
            if(_projectArchivers != null)
            {
                foreach (var projectArchiver in _projectArchivers)
                {
                    // Filters are appended in archiver order with duplicates kept; with no
                    // archivers imported the result is an empty array.
                    foreach (var extensionFilter in projectArchiver.FileExtensionFilters)
                    {
                        extensionFilters.Add(extensionFilter);
                    };
                }
            }
            return extensionFilters.ToArray();
        }
    }
}
