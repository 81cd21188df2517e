namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Scope.Files
{
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Lists files matching one or more patterns, optionally including subfolders, sorted as
    /// requested.
    /// </summary>
    public class ListFilesInFolder
    {
        /// <summary>
        /// Return the list of FileInfo found.
        /// </summary>
        /// <param name="order">Ordering of the list of FileInfo on their access time</param>
        /// <param name="rootFolderOnly">If true, do not search sub folders</param>
        /// <returns>
        /// return null if there is not access to the folder or
        /// return empty list if there are no files.
        /// </returns>
        public static List<FileInfo> GetFilesInFolder(string folder, string searchPattern = "*.*",
                                                      T_ORDER order = T_ORDER.Alphabetic,
                                                      bool rootFolderOnly = true)
        {
            try
            {
                List<FileInfo> files = new List<FileInfo>();
                SearchOption searchOption = SearchOption.TopDirectoryOnly;
                if (!rootFolderOnly)
                    searchOption = SearchOption.AllDirectories;  // Include sub directories (for example scope folder contains a projects folder which contains the required scope files)

                List<string> searchPatterns = new List<string>();

                // Comma-separated patterns are split and trimmed, so "*.scp, *.link" gives "*.scp"
                // and "*.link". A single pattern is used untrimmed.
                if (searchPattern.Contains(","))
                {
                    foreach (string s in searchPattern.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
                    {
                        searchPatterns.Add(s.Trim());
                    }
                }
                else
                {
                    searchPatterns.Add(searchPattern);
                }

                // Find matching paths - allow multiple search strings (which will normally be different file extensions)
                List<string> paths = new List<string>();
                foreach (string s in searchPatterns)
                {
                    // Any failure here, such as a missing folder or denied access, ends the whole
                    // call with null.
                    string[] filePaths = Directory.GetFiles(folder, s, searchOption);
                    if (filePaths != null)
                    {
                        foreach (string path in filePaths)
                        {
                            // A path matched by more than one pattern is listed once.
                            if (!paths.Contains(path))
                            { paths.Add(path); }
                        }
                    }
                }

                foreach (string s in paths)
                {
                    try
                    {
                        FileInfo fi = new FileInfo(s);
                        files.Add(fi);
                    }
                    catch (System.Exception)
                    {
                        // No access to this specific file. Skip (but continue with other files)
                    }
                }

                // All orders are ascending: names by culture-aware comparison, times oldest first.
                // Any other order value leaves the files in the order they were found.
                switch (order)
                {
                    case T_ORDER.Alphabetic:
                        files.Sort(delegate (FileInfo l, FileInfo r)
                        {
                            return l.Name.CompareTo(r.Name);
                        });
                        break;
                    case T_ORDER.Creation:
                        files.Sort(delegate (FileInfo l, FileInfo r)
                        {
                            return l.CreationTime.CompareTo(r.CreationTime);
                        });
                        break;
                    case T_ORDER.Modification:
                        files.Sort(delegate (FileInfo l, FileInfo r)
                        {
                            return l.LastWriteTime.CompareTo(r.LastWriteTime);
                        });
                        break;
                }

                return files;
            }
            catch (System.Exception) { return null; }
        }

        public enum T_ORDER
        {
            Alphabetic = 0,
            Creation = 1,
            Modification = 2
        }
    }
}
