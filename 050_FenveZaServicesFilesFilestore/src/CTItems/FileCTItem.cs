using FenveZa.ActivityShell.Application.Objects;
using FenveZa.ActivityShell.UI.VisualStructure;
using System;
using System.IO;
using FenveZa.Core;
using FenveZa.Files;
using FenveZa.Services.Files.Extensions;
using NLog;

namespace FenveZa.Services.Files.Filestore.CTItems
{
    #region Imports


    #endregion

    /// <summary>
    /// Tree item for one file in the store; supports renaming and exposes its path, parent and a
    /// type guess from its extension.
    /// </summary>
    internal class FileCTItem : FileStoreItem, IFileObject, IRenamable
    {
        // variables
        #region Global variables

        protected static IFileExtensionManager ExtInfo;
        /// <summary>
        /// Built lazily on first access to VisualStructures and reused afterwards, so renames
        /// update the same node.
        /// </summary>
        protected VisualStructure _vs;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public FileCTItem()
        {
            // setup default values
            HideExtension = false;
            // Nothing in this class sets the flag to true.
            IsTemporary = false;
        }

        /// <summary>
        /// The file underlying the file store object
        /// </summary>
        public object File { get; private set; }

        /// <summary>
        /// Flag whether to hide the file extension in the visual structure
        /// </summary>
        public bool HideExtension { get; set; }

        /// <summary>
        /// Initialises the file object
        /// </summary>
        /// <param name="filePath">The file path</param>
        public void Initialise(string filePath)
        {
            // The extension manager is static and resolved from the container on the first
            // Initialise only, then shared by every file item.
            if (ExtInfo == null)
                ExtInfo = IoC.GetInstance<IFileExtensionManager>();

            FilePath = filePath;
        }

        public override VisualStructure VisualStructures
        {
            get
            {
                if (_vs != null)
                    return _vs;

                _vs = new VisualStructure
                {
                    DataObject = this
                };

                UpdateVisualStructure();

                return _vs;
            }
        }

        /// <summary>
        /// updates the visual structure of the file item
        /// </summary>
        protected virtual void UpdateVisualStructure()
        {
            var fileInfo = new FileInfo(FilePath);
            // With the extension hidden, "pump.par" is shown as "pump"; a name without an
            // extension is shown whole.
            _vs.Text = HideExtension ? fileInfo.Name.Substring(0, fileInfo.Name.Length - fileInfo.Extension.Length) : fileInfo.Name;
            _vs.ToolTip = FilePath;

            if (ExtInfo != null)
            {
                // The per-type icon is set only when the parent node already has an image; on
                // first build the node has no parent yet, so no icon is set then.
                if (_vs?.Parent?.ImageUri != null) // required because dev express otherwise fails when images are set for individual items rather than root items
                {
                    var extinfo = ExtInfo.GetFileExtensionHandlerInfo(FilePath);
                    _vs.ImageUri = extinfo.EnabledImageUri;
                }
            }

        }

        /// <summary>
        /// Flag whether the file is read-only
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                FileInfo info = new FileInfo(FilePath);
                // Reading the attribute can throw, for example on a drive that cannot be queried,
                // and the item then counts as writable.
                try
                {
                    return info.IsReadOnly;
                }
                catch (Exception)
                {       // probably read only drive
                    return false;
                }
            }
        }

        /// <summary>
        /// Flag whether the item is a temporary file
        /// </summary>
        public bool IsTemporary { get; private set; }

        /// <summary>
        /// The file type based on the file extension
        /// </summary>
        public KnownFileTypes FileTypeHint
        {
            get
            {
                // default unknown type
                var reply = KnownFileTypes.Unknown;

                // decode the file extension to map it to either a precompiled file, parameter file
                // or a multi file
                try
                {
                    FileInfo file = new FileInfo(FilePath);
                    // Extensions are compared case-insensitively, so "PUMP.PAR" and "pump.par" map
                    // to the same type.
                    if (String.Equals(file.Extension, ParameterFileExtensions.ParameterFile,
                                                               StringComparison.OrdinalIgnoreCase))
                    {
                        reply = KnownFileTypes.ParameterFile;
                    }
                    else if (String.Equals(file.Extension, ParameterFileExtensions.MacroParameterFile,
                                                                StringComparison.OrdinalIgnoreCase))
                    {
                        reply = KnownFileTypes.MacroParameterFile;
                    }
                    else if (String.Equals(file.Extension, ParameterFileExtensions.CustomListFile,
                                                                StringComparison.OrdinalIgnoreCase))
                    {
                        reply = KnownFileTypes.CustomListFile;
                    }
                }
                catch (Exception)
                {       // sort of ignore exceptions to keep results robust
                    // An invalid or unreadable path makes the guess fall back to Unknown instead
                    // of throwing out of a getter.
                    return KnownFileTypes.Unknown;
                }

                return reply;
            }
        }

        #region IFileObject implementation

        object IFileObject.Parent { get { return Parent; } }

        #endregion



        #region IRenamable implementations

        /// <summary>
        /// Gets the display name
        /// </summary>
        public string DisplayName { get { return FilePath; } }

        /// <summary>
        /// Gets the current name
        /// </summary>
        /// <param name="currentName"></param>
        /// <returns></returns>
        public bool CanRename(out string currentName)
        {
            // The offered name matches what the tree shows, so the user edits the name without its
            // hidden extension.
            currentName = HideExtension ? Path.GetFileNameWithoutExtension(FilePath) : Path.GetFileName(FilePath);
            return true;
        }

        public bool IsValidName(string newName, out string errorMessage)
        {
            errorMessage = null;
            // Only the characters are checked; an empty name or one that already exists passes and
            // fails later in Rename.
            return newName.IndexOfAny(Path.GetInvalidFileNameChars()) == -1;
        }

        public bool Rename(string newName)
        {
            try
            {
                var fileInfo = new FileInfo(FilePath);
                if (fileInfo.DirectoryName == null)
                    return false;

                // With the extension hidden, the old extension is added back, so "pump" renamed to
                // "motor" becomes "motor.par".
                var newFilePath = Path.Combine(fileInfo.DirectoryName, HideExtension ? newName + fileInfo.Extension : newName);

                // tries to rename the file.
                fileInfo.MoveTo(newFilePath);

                // The path and name change only after the move succeeded; on failure the item
                // keeps its old state.
                FilePath = newFilePath;
                Name = newName;
                if (_vs != null)
                    UpdateVisualStructure();

                return true;
            }
            catch (Exception e)
            {
                // Failures are logged and reported as false, never rethrown to the caller.
                LogManager.GetCurrentClassLogger().Error(e, "Rename of file failed");
                return false;
            }
        }

        #endregion

    }
}
