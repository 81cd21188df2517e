/*
 * Collects files matching a search pattern under a directory, either from that directory alone or
 * by walking its subdirectories one directory at a time, checking the cancellation token before
 * each directory. DiscoverFiles must run before DiscoveredFiles is read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace FenveZa.Virgo.Project.Drives.Tools
{
    internal class FileDiscoverer
    {
        private List<FileInfo> _fileInfos;
        private CancellationToken _cancellationToken;

        public FileDiscoverer(DirectoryInfo searchDirectory, string searchPattern, 
            bool isRecursive, CancellationToken cancellationToken)
        {
            SearchDirectory = searchDirectory;
            SearchPattern = searchPattern;
            IsRecursive = isRecursive;

            _cancellationToken = cancellationToken;
        }

        public DirectoryInfo SearchDirectory { get; private set; }

        public string SearchPattern { get; private set; }

        public bool IsRecursive { get; private set; }

        /// <summary>
        /// Returns a copy of the list; before DiscoverFiles has run the list is null and this
        /// throws NullReferenceException.
        /// </summary>
        public FileInfo[] DiscoveredFiles
        {
            get { return _fileInfos.ToArray(); }
        }

        public void DiscoverFiles()
        {
            // Each run starts a new list, so repeated runs do not accumulate duplicates.
            _fileInfos = new List<FileInfo>();

            DiscoverFiles(SearchDirectory);
        }

        private void DiscoverFiles(DirectoryInfo directory)
        {
            _cancellationToken.ThrowIfCancellationRequested();

            // The non-recursive path neither skips system directories nor catches
            // UnauthorizedAccessException.
            if (!IsRecursive)
            {
                _fileInfos.AddRange(directory.GetFiles(SearchPattern, SearchOption.TopDirectoryOnly));

                return;
            }

            if (ShouldIgnoreDirectory(directory))
            {
                return;
            }

            DirectoryInfo[] subDirectories;

            try
            {
                // GetFiles without a SearchOption searches only this directory, and the recursion
                // below covers subdirectories. If the files cannot be listed they are skipped, but
                // the subdirectories are still tried.
                FileInfo[] files = directory.GetFiles(this.SearchPattern);
                if (files.Length > 0)
                    _fileInfos.AddRange(files);
            }
            catch (UnauthorizedAccessException)
            {
            }

            try
            {
                subDirectories = directory.GetDirectories();
            }
            catch (UnauthorizedAccessException)
            {
                // If the subdirectory list cannot be read, only the descent below this directory
                // stops.
                return;
            }

            foreach (DirectoryInfo subDirectory in subDirectories)
            {
                DiscoverFiles(subDirectory);
            }
        }

        private static bool ShouldIgnoreDirectory(DirectoryInfo dir)
        {
            bool isSysDirectory = (dir.Attributes & FileAttributes.System) == FileAttributes.System;
            // A root such as C:\ has Name equal to FullName, so a system-attributed drive root is
            // still searched.
            bool isDriveRoot = dir.Name == dir.FullName;

            return isSysDirectory && !isDriveRoot; // ignore sys directories except for sys drive root
        }
    }
}
