/*
 * Builds a list of file objects for a folder from a set of prototype IFolderFile objects matched
 * by extension. Initialise turns the prototypes' extensions into a comma-separated pattern, lists
 * matching files through ListFilesInFolder and follows .link files to their targets. For each file
 * whose extension matches a prototype, it adds a fresh instance from that prototype's Create with
 * FileInfo set. Each call to Initialise replaces the whole contents of Files.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Scope.Files
{
    using System.IO;
    using FenveZa.Setup.Workspaces.DriveSetup.Tools.Scope.Files;

    public class FolderFiles
    {
        public FolderFiles()
        {
            this.Files = new List<IFolderFile>();
        }

        public List<IFolderFile> Files { get; private set; }

        /// <summary>Returns a string containing search strings for each of the IFileInterfaces, seperated with a comma</summary>
        string SearchPattern(IEnumerable<IFolderFile> fileCreationInterfaces, bool supportLinkFiles = true)
        {
            // Example: prototypes with extensions ".scp" and "csv" give "*.scp, *.csv", because a
            // missing dot is added. Then "*.link" is appended, giving "*.scp, *.csv, *.link". If a
            // prototype already uses the link extension, it is not added a second time.
            string pattern = string.Empty;
            foreach (IFolderFile f in fileCreationInterfaces)
            {
                string s = f.Extension;
                if (!s.StartsWith(".")) { s = "." + s; }
                if (pattern.Equals(string.Empty)) { pattern = "*" + s; }
                else { pattern = pattern + ", *" + s; }
            }
            if (supportLinkFiles)
            {
                string s = "*" + LinkFile.FileExtension;
                if (!pattern.Contains(s))
                { pattern = pattern + ", " + s; }
            }
            return pattern;
        }

        static IFolderFile FileCreationInterfaceForFile(IEnumerable<IFolderFile> fileCreationInterfaces, FileInfo fileInfo)
        {
            // Matching ignores case and the loop does not stop early, so when several prototypes
            // share an extension the last one wins. A null prototype list or no match gives null.
            IFolderFile fileCreationInterface = null;
            if (fileCreationInterfaces != null)
            {
                foreach (IFolderFile f in fileCreationInterfaces)
                {
                    if (f.Extension.Equals(fileInfo.Extension, System.StringComparison.OrdinalIgnoreCase))
                    { fileCreationInterface = f; }
                }
            }
            return fileCreationInterface;
        }

        /// <summary>Constructs FolderFile entries for each file in select based on the file creation interfaces</summary>
        public bool Initialise(string rootFolderPath, List<IFolderFile> fileCreationInterfaces, ListFilesInFolder.T_ORDER order, bool rootFolderOnly)
        {
            bool bSucceeded = false;
            // Cleared first, so a failed call leaves Files empty rather than holding entries from
            // the previous folder.
            this.Files.Clear();

            // Without prototypes nothing is searched and the call returns false.
            if (fileCreationInterfaces != null && fileCreationInterfaces.Count > 0)
            {
                string filter = SearchPattern(fileCreationInterfaces);

                // Add any .link files
                var list = ListFilesInFolder.GetFilesInFolder(rootFolderPath, filter, order, rootFolderOnly);
                // A null list means the folder could not be listed. An empty list still counts as
                // success.
                if (list != null)
                {
                    // All done OK
                    bSucceeded = true;
                    foreach (FileInfo fileInfo in list)
                    {
                        FileInfo finalFileInfoUsed = fileInfo;

                        // A link file that cannot be read or has no target stays as itself. Unless
                        // a prototype uses the .link extension, it then matches none and is
                        // dropped.
                        if (LinkFile.IsLinkFile(fileInfo.FullName))
                        {
                            // Read the link file
                            LinkFile linkFile = LinkFile.Read(fileInfo.FullName);
                            if (linkFile != null && linkFile.LinkedToFileInfo != null)
                            {
                                // Continue with the file at the other end of the link file
                                finalFileInfoUsed = linkFile.LinkedToFileInfo;
                            }
                        }

                        // The prototype is chosen by the target's extension, not by the link's.
                        var fileCreationInterface = FileCreationInterfaceForFile(fileCreationInterfaces, finalFileInfoUsed);
                        if (fileCreationInterface != null)
                        {
                            // A new instance for each file leaves the shared prototypes unchanged.
                            fileCreationInterface = fileCreationInterface.Create();
                            fileCreationInterface.FileInfo = finalFileInfoUsed;
                            Files.Add(fileCreationInterface);
                        }
                    }
                }
            }
            return bSucceeded;
        }
    }
}
