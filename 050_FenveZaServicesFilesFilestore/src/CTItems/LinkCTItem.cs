/*
 * Represents a ".link" text file in a file store as a tree item that points at another file or
 * directory. Initialise reads the link's [Link] section to get the target path and whether it is a
 * directory. The visual structure, read-only flag, file type hint and rename all act on that
 * target, while LinkFileLocation keeps the path of the link file itself. Rename moves the target
 * and then rewrites or recreates the link file, using the static helpers that write the same
 * format Initialise reads.
 */
namespace FenveZa.Services.Files.Filestore.CTItems
{
    using ActivityShell.Application.Objects;
    using ActivityShell.UI.VisualStructure;
    using Common.Utils;
    using Core;
    using Core.Data;
    using Extensions;
    using FenveZa.Files;
    using NLog;
    using System;
    using System.IO;
    using Common;
    using Strings;

    internal class LinkCTItem : FileStoreItem, ILinkedFile, IFileObject, IRenamable
    {
        /// <summary>
        /// Resolved from the IoC container in Initialise and used to pick the icon; stays null if
        /// Initialise never ran or failed before the lookup.
        /// </summary>
        private IFileExtensionManager _extInfo;
        /// <summary>
        /// Built on the first read of VisualStructures and refreshed in place after a rename.
        /// </summary>
        private VisualStructure _vs;

        private const string LinkFileExtension = ".link";

        public object File { get; private set; }

        public bool HideExtension { get; set; }

        public bool IsDirectory { get; private set; }

        public bool IsValid { get; private set; }

        public string LinkFileLocation { get; private set; }

        public LinkCTItem()
        {
            HideExtension = false;
            IsValid = false;
            IsTemporary = false;
        }

        /// <summary>
        /// Both paths start as the link file path, so a [Link] section without a Target line leaves
        /// FilePath pointing at the link file itself.
        /// </summary>
        public void Initialise(string filePath)
        {
            FilePath = filePath;
            LinkFileLocation = filePath;

            try
            {
                _extInfo = IoC.GetInstance<IFileExtensionManager>();

                TextReader desktopini = new StreamReader(filePath);
                string line;
                // The outer loop stops once IsValid is set, so only the first [Link] section is
                // read; header lines are compared ignoring case but are not trimmed.
                while (!IsValid && (line = desktopini.ReadLine()) != null)
                {
                    if (string.Equals(line, "[Link]", StringComparison.OrdinalIgnoreCase))
                    {
                        // Reads key=value lines until the next section header or the end of the
                        // file. The header that ends the section is consumed, which does no harm
                        // because the outer loop stops next.
                        while ((line= desktopini.ReadLine()) != null && !line.StartsWith("["))
                        {
                            // Splitting into at most two parts keeps any '=' inside the value, so
                            // "Target=C:\a=b.prm" gives "Target" and "C:\a=b.prm". Keys match
                            // ignoring case but keep their spaces, so "Target = x" is not
                            // recognised.
                            string[] parts = line.Split(new[] { '=' }, 2);
                            if (parts.Length == 2)
                            {
                                if (string.Equals(parts[0], "Type", StringComparison.OrdinalIgnoreCase))
                                {
                                    IsDirectory = string.Equals(parts[1], "Directory", StringComparison.OrdinalIgnoreCase);
                                }
                                else if (string.Equals(parts[0], "Target", StringComparison.OrdinalIgnoreCase))
                                {
                                    FilePath = parts[1];
                                }
                            }
                        }

                        // The link counts as valid as soon as a [Link] header is found, even if
                        // neither Type nor Target follows it.
                        IsValid = true;
                    }
                }

                desktopini.Dispose();
            }
            catch (Exception)
            {
                // Any read or lookup failure, including a missing link file, leaves the item
                // invalid, and VisualStructures then returns null.
                IsValid = false;
            }
        }

        internal static bool CreateLinkFile(string directory, string target, out string linkFile)
        {
            // The link is named after the target's file name, so directory "D:\Store" and target
            // "C:\Data\a.prm" give "D:\Store\a.prm.link". Any existing file with that name is
            // overwritten.
            linkFile = Path.Combine(directory, Path.GetFileName(target) + LinkFileExtension);
            return WriteLinkFile(linkFile, target);
        }

        internal static bool WriteLinkFile(string linkFile, string target)
        {
            // The attribute lookup sits outside the try, so a missing target raises an exception
            // to the caller. Only failures while writing the link return false.
            bool isDirectory = (System.IO.File.GetAttributes(target) & FileAttributes.Directory) == FileAttributes.Directory;

            try
            {
                using (TextWriter desktopini = new StreamWriter(linkFile))
                {
                    desktopini.WriteLine("[Link]");
                    desktopini.WriteLine(isDirectory ? "Type=Directory" : "Type=File");
                    desktopini.WriteLine("Target=" + target);
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        public override VisualStructure VisualStructures
        {
            get
            {
                if (!IsValid)
                {
                    return null;
                }

                if (_vs != null)
                {
                    return _vs;
                }

                _vs = new VisualStructure { DataObject = this };
                UpdateVisualStructure();
                return _vs;
            }
        }

        private void UpdateVisualStructure()
        {
            var fileInfo = new FileInfo(FilePath);
            // With HideExtension set, "a.prm" is shown as "a"; the tooltip always shows the full
            // target path.
            _vs.Text = HideExtension ? fileInfo.Name.Substring(0, fileInfo.Name.Length - fileInfo.Extension.Length) : fileInfo.Name;
            _vs.ToolTip = FilePath;

            if (IsDirectory)
            { 
                _vs.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images/Folder.png");
            }

            // When an extension manager is present, its image is assigned after the folder image,
            // so it takes precedence even for directory targets.
            if (_extInfo != null)
            {
                IFileTypeExtensionInfo extInfo = _extInfo.GetFileExtensionHandlerInfo(FilePath);
                _vs.ImageUri = extInfo.EnabledImageUri;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                // Reports the target's read-only attribute; an exception while reading it gives
                // false.
                var fileInfo = new FileInfo(FilePath);

                try
                {
                    return fileInfo.IsReadOnly;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public bool IsTemporary { get; private set; }

        public KnownFileTypes FileTypeHint
        {
            // Maps the target's extension, ignoring case, to one of three parameter file kinds.
            // Any other extension or any exception gives Unknown.
            get
            {
                try
                {
                    var fileInfo = new FileInfo(FilePath);
                    if (string.Equals(fileInfo.Extension, ParameterFileExtensions.ParameterFile, StringComparison.OrdinalIgnoreCase))
                    {
                        return KnownFileTypes.PrmDatFile;
                    }

                    if (string.Equals(fileInfo.Extension, ParameterFileExtensions.MacroParameterFile, StringComparison.OrdinalIgnoreCase))
                    {
                        return KnownFileTypes.MacroPrmFile;
                    }

                    if (string.Equals(fileInfo.Extension, ParameterFileExtensions.CustomListFile, StringComparison.OrdinalIgnoreCase))
                    {
                        return KnownFileTypes.CustomListFile;
                    }
                }
                catch (Exception)
                {
                    return KnownFileTypes.Unknown;
                }

                return KnownFileTypes.Unknown;
            }
        }

        object IFileObject.Parent
        {
            get { return Parent; }
        }

        // This only exists as IRenamable has the concept of a display name which can be potentially different to the current name (e.g. some strings/types have a different display name), 
        // but we don't have that level of abstraction so just return the path
        public string DisplayName
        {
            get { return FilePath; }
        }

        /// <summary>
        /// Renaming is always allowed. When extensions are hidden, the name offered for editing
        /// drops the extension, matching the displayed text.
        /// </summary>
        public bool CanRename(out string currentName)
        {
            currentName = HideExtension ? Path.GetFileNameWithoutExtension(FilePath) : Path.GetFileName(FilePath);
            return true;
        }

        /// <summary>
        /// Rejects only characters that are invalid in file names. No message is produced, so
        /// errorMessage is always null.
        /// </summary>
        public bool IsValidName(string newName, out string errorMessage)
        {
            errorMessage = null;

            return newName.IndexOfAny(Path.GetInvalidFileNameChars()) == -1;
        }

        /// <summary>
        /// Renames the target file, not the link file, keeping it in its own directory. Returns
        /// false only when a directory name is missing or an exception escapes; a failed link
        /// update is only logged.
        /// </summary>
        public bool Rename(string newName)
        {
            try
            {
                var file = new FileInfo(FilePath);
                var linkFile = new FileInfo(LinkFileLocation);
                if (file.DirectoryName == null || linkFile.DirectoryName == null)
                {
                    return false;
                }

                // The hidden extension is added back, so renaming "a.prm" to "b" gives "b.prm",
                // while Name keeps "b" as entered.
                string newFilename = HideExtension ? (newName + file.Extension) : newName;
       
                string newFilePath = Path.Combine(file.DirectoryName, newFilename);
                file.MoveTo(newFilePath);

                FilePath = newFilePath;
                Name = newName;

                if (_vs != null)
                {
                    UpdateVisualStructure();
                }

                // Writes a new link file named after the new target. The old link is deleted only
                // when its path differs ignoring case, because a case-only change writes over the
                // same file. If creation fails, the old link is rewritten in place instead.
                if (CreateLinkFile(linkFile.DirectoryName, FilePath, out newFilePath))
                {
                    LinkFileLocation = newFilePath;
                    if (!string.Equals(newFilePath, linkFile.FullName, StringComparison.OrdinalIgnoreCase))
                    {
                        linkFile.Delete();
                    }
                }
                else if (!WriteLinkFile(LinkFileLocation, FilePath))
                {
                    LogManager.GetCurrentClassLogger().Warn("Unable to update link file");
                }

                return true;
            }
            catch (Exception e)
            {
                LogManager.GetCurrentClassLogger().Error(e, "Rename of target file failed");
                return false;
            }
        }
    }
}
