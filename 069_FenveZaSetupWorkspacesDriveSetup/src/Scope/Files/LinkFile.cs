/*
 * Reads and writes small INI-style link files that point at another file or directory. Write
 * stores a "[Link]" section with a Type line ("File" or "Directory") and a Target line holding the
 * path. Read scans for that section and rebuilds a LinkFile from it. Instances come only from Read
 * or Write, because the constructor is private. FolderFiles uses IsLinkFile and Read to replace a
 * link with its target while listing a folder.
 */
using System.IO;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Scope.Files
{
    public class LinkFile
    {
        public const string FileExtension = ".link";

        public FileInfo LinkedToFileInfo { get; private set; }
        public FileInfo ThisLinkFileInfo { get; private set; }
        public bool IsDirectory { get; private set; }

        public static string LinkFileNameForFile(string linkedtoFilePath)
        {
            // Only the file name is kept and its extension swapped, so "D:\data\run1.scp" gives
            // "run1.link"; the caller supplies the folder.
            return Path.ChangeExtension(Path.GetFileName(linkedtoFilePath), FileExtension);
        }

        public static bool IsLinkFile(string filePath)
        {
            // The extension is compared ignoring case, so "A.LINK" counts as a link file.
            return (System.IO.Path.GetExtension(filePath).Equals(LinkFile.FileExtension, System.StringComparison.OrdinalIgnoreCase));
        }

        LinkFile(bool isDirectory, FileInfo linkFile, FileInfo linkedToFile)
        {
            IsDirectory = isDirectory;
            LinkedToFileInfo = linkedToFile;
            ThisLinkFileInfo = linkFile;
        }

        public static LinkFile Read(string pathForLinkFileItself)
        {
            // Becomes true only once a [Link] section has yielded a non-empty Target. It ends the
            // outer scan and decides the result.
            bool parseSectionDone = false;
            try
            {
                bool isDirectory = false;
                string targetFilename = "";

                using (TextReader r = new StreamReader(pathForLinkFileItself))
                {
                    string line;

                    while (!parseSectionDone)
                    {
                        line = r.ReadLine();
                        if (line == null)
                        {
                            break; // EOF
                        }

                        // The header must match the whole line, ignoring case; leading or trailing
                        // spaces make it miss.
                        if (string.Equals(line, "[Link]", System.StringComparison.OrdinalIgnoreCase))
                        {
                            // We are in the right section of the INI file, so attempt to parse it..
                            while ((line = r.ReadLine()) is object && !line.StartsWith("["))
                            {
                                // Splitting into at most two parts keeps any '=' inside the value,
                                // so "Target=a=b" gives "a=b". Keys must match exactly apart from
                                // case, so "Type = File" is not recognised. Lines without '=' and
                                // unknown keys are ignored, and a repeated key overwrites the
                                // earlier value.
                                string[] keyValuePair = line.Split(new char[] { '=' }, 2);
                                if (keyValuePair.Length == 2)
                                {
                                    if (string.Equals(keyValuePair[0], "Type", System.StringComparison.OrdinalIgnoreCase))
                                    {
                                        // Type=Directory
                                        isDirectory = string.Equals(keyValuePair[1], "Directory", System.StringComparison.OrdinalIgnoreCase);
                                    }
                                    else if (string.Equals(keyValuePair[0], "Target", System.StringComparison.OrdinalIgnoreCase))
                                    {
                                        targetFilename = keyValuePair[1];
                                    }
                                }
                            }
                            // A section without a Target does not end the scan, and reading goes
                            // on for another [Link] section until end of file.
                            parseSectionDone = (!string.IsNullOrEmpty(targetFilename));
                        }
                    }
                }

                if (parseSectionDone)
                {
                    // The target path is used as written, so a relative Target resolves against
                    // the current directory, not the link file's folder.
                    return new LinkFile(isDirectory, new FileInfo(pathForLinkFileItself), new FileInfo(targetFilename));
                }
                // When no section gives a usable Target the result is null, and any read error,
                // such as a missing file, also gives null.
                return null;
            }
            catch (System.Exception) { return null; }
        }

        public static LinkFile Write(string pathForLinkFileItself, string pathForFileBeingLinkedTo)
        {
            // The target's attributes are read before the try block, so a missing target throws to
            // the caller instead of returning null.
            bool directory = (File.GetAttributes(pathForFileBeingLinkedTo) & FileAttributes.Directory) == FileAttributes.Directory;
            try
            {
                using (TextWriter w = new StreamWriter(pathForLinkFileItself))
                {
                    // This is the same layout that Read parses, so a written link reads back with
                    // the same type and target.
                    w.WriteLine("[Link]"); // Section marker for INI file parsing
                    w.WriteLine(directory ? "Type=Directory" : "Type=File");
                    w.WriteLine("Target=" + pathForFileBeingLinkedTo);
                }
                return new LinkFile(directory, new FileInfo(pathForLinkFileItself), new FileInfo(pathForFileBeingLinkedTo));
            }
            catch
            {
                // Any failure while writing returns null.
                return null;
            }
        }


    }
}
