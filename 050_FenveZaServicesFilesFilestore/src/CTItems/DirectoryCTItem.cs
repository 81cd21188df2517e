using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils;
using FenveZa.Core.Data;
using FenveZa.Files;
using FenveZa.Services.Files.Filestore.Strings;

namespace FenveZa.Services.Files.Filestore.CTItems
{
    #region Imports

    #endregion


    /// <summary>
    /// This items manages the contents of a directory. The config item for the 
    /// file store will be a directory item.
    /// </summary>
    internal class DirectoryCTItem : FileStoreItem
    {
        // variables
        #region Global variables

        private VisualStructure _visualFolderStructure;

        private bool _monitorDirectory = true;

        #endregion


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="directoryPath">The directory path</param>
        public DirectoryCTItem(string directoryPath)
        {
            // Every directory item gets the "*.*" filter, traversal on and an add filter listing
            // all files; a parent overrides these after construction, before calling Initialise.
            DirectoryPath = directoryPath;
            FileFilter = "*.*";
            AddFilesFilter = GeneralFileExtensions.AllFilesFilterText;
            TraverseDirectories = true;
            FilePath = directoryPath;
            // Name is the last path segment, so a path ending in a separator may give an empty
            // name.
            Name = new DirectoryInfo(directoryPath).Name;
        }

        /// <summary>
        /// The directory path
        /// </summary>
        public string DirectoryPath { get; set; }

        /// <summary>
        /// The name of the directory
        /// </summary>
        public string DirectoryName { get; set; }

        /// <summary>
        /// The tree image of the directory
        /// </summary>
        public Uri DirectoryImage { get; set; }

        /// <summary>
        /// The expanded image of the directory
        /// </summary>
        public Uri DirectoryImageExpanded { get; set; }

        /// <summary>
        /// The filter of the files
        /// </summary>
        public string FileFilter { get; set; }

        /// <summary>
        /// Flag whether to descend directories. By default True
        /// </summary>        
        public bool TraverseDirectories { get; set; }

        /// <summary>
        /// Flag whether to list the files first. False by default
        /// </summary>
        public bool ListFilesFirst { get; set; }

        /// <summary>
        /// Flag whether the file extensions should be hidden or not
        /// </summary>
        public bool HideFileExtension { get; set; }

        /// <summary>
        /// Flag whether *.link files are processed.
        /// </summary>
        public bool EnableLinks { get; set; }

        /// <summary>
        /// String listing which file types can be added to the directory using a 'Add' command.
        /// The list follows the filter pattern established for OpenFileDialog (more details msdn).
        /// Example: "All files (*.*)|*.*|App Files (*.app)|*.app
        /// </summary>
        public string AddFilesFilter { get; set; }

        /// <summary>
        /// Flag whether the directory is marked read-only
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                DirectoryInfo folder = new DirectoryInfo(DirectoryPath);
                // Only the ReadOnly flag is tested; any other attribute flags on the folder are
                // ignored.
                return (folder.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
            }
        }

        /// <summary>
        /// Flag whether the directory internal files are being monitored
        /// </summary>
        public bool MonitorDirectory
        {
            get { return _monitorDirectory; }
            // Setting the flag pushes the same value down to every nested directory item, so one
            // call covers the whole subtree.
            set
            {
                _monitorDirectory = value;
                // Children must be a List of CTItem here; any other collection type makes this
                // cast throw.
                foreach (CTItem item in (List<CTItem>)Children)
                {
                    if (item is DirectoryCTItem)
                    {
                        (item as DirectoryCTItem).MonitorDirectory = _monitorDirectory;
                    }
                }
            }
        }

        /// <summary>
        /// Add file to current directory
        /// </summary>
        /// <param name="filePath">source file to add</param>
        public void AddFileToDirectory(string filePath, bool linkToFile = false)
        {
            // Copy mode never overwrites: if a file of the same name already exists in the
            // directory, the call silently does nothing.
            if (!linkToFile)
            {
                // the destination file path of the file to be copied.
                var destFile = Path.Combine(DirectoryPath, Path.GetFileName(filePath));
                if (!File.Exists(destFile))
                {
                    File.Copy(filePath, destFile);
                }
            }
            else
            {
                // create a .link link to the specified file and added it to the directory
                string link;
                // Link mode writes a .link file into this directory pointing at the source instead
                // of copying its contents; the out path is not used here.
                LinkCTItem.CreateLinkFile(DirectoryPath, filePath, out link);
            }
        }

        /// <summary>
        /// Adds a set of files to the directory
        /// </summary>
        /// <param name="filePath">source files to add</param>
        /// <param name="linkToFiles">flag whether to link to the file or copy it</param>
        public void AddFilesToDirectory(System.Collections.IEnumerable filePath, bool linkToFiles = false)
        {
            // Every element must be a string, or the cast throws part way through the loop, after
            // the earlier files have already been added.
            var files = filePath.Cast<string>();
            foreach (var file in files)
            {
                // Missing sources are reported one dialog per file and the loop carries on with
                // the rest.
                if (File.Exists(file))
                {
                    AddFileToDirectory(file, linkToFiles);
                }
                else
                {
                    MessageDialog.Error(
                        string.Format(SR.AddFilesMissingFileMessage, file), SR.AddFilesDialogTitle);
                }
            }
        }

        /// <summary>
        /// Initialise the directory object
        /// </summary>
        public void Initialise()
        {
            // Re-running this rebuilds the whole child list and subtree from disk, so every
            // existing child item is discarded.
            Populate();
        }

        /// <summary>
        /// Populates the directory with files and folder
        /// </summary>
        /// <remarks>All sub-directories are populated also by the PopulateDirectories method</remarks>
        private void Populate()
        {
            Children.Clear();

            // The order only decides whether files or subfolders appear first under the folder in
            // the tree.
            if (ListFilesFirst)
            {
                PopulateFiles();
                PopulateDirectories();
            }
            else
            {
                PopulateDirectories();
                PopulateFiles();
            }

            // The visual structure is rebuilt only after both lists are filled, so it mirrors the
            // final child order.
            RefreshVisualStructure();
        }

        /// <summary>
        /// Populates the tree with file objects
        /// </summary>
        private void PopulateFiles()
        {
            // A directory that no longer exists leaves the item with no files rather than
            // throwing.
            if (Directory.Exists(DirectoryPath))
            {
                string[] files = Directory.GetFiles(DirectoryPath, FileFilter);
                foreach (string file in files)
                {
                    // With links enabled, a .link file that matches the file filter becomes a link
                    // item instead of a plain file item.
                    if (EnableLinks && String.Equals(Path.GetExtension(file), ".link", StringComparison.OrdinalIgnoreCase))
                    {
                        var link = new LinkCTItem()
                        {
                            Parent = this,
                            HideExtension = HideFileExtension
                        };
                        link.Initialise(file);
                        Children.Add(link);
                    }
                    else
                    {
                        var ctItem = new FileCTItem()
                        {
                            Parent = this,
                            HideExtension = HideFileExtension
                        };
                        ctItem.Initialise(file);
                        Children.Add(ctItem);
                    }
                }

                // A filter such as "*.par" would hide .link files, so they are listed in a second
                // pass; with links off they only ever appear as plain files.
                if (EnableLinks && !string.IsNullOrEmpty(FileFilter))
                {
                    // Display only *.Link files
                    string[] links = Directory.GetFiles(DirectoryPath, "*.link");
                    foreach (string link in links)
                    {
                        // skip links already listed by the file filter
                        if (files.Contains(link, StringComparer.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        var ctItem = new LinkCTItem()
                        {
                            Parent = this,
                            HideExtension = HideFileExtension
                        };
                        ctItem.Initialise(link);
                        Children.Add(ctItem);
                    }
                }
            }
        }

        /// <summary>
        /// Populates the tree with DirectoryCTitems for directories
        /// </summary>
        private void PopulateDirectories()
        {
            // With traversal off, subfolders are neither shown nor monitored.
            if (TraverseDirectories && Directory.Exists(DirectoryPath))
            {
                string[] directories = Directory.GetDirectories(DirectoryPath);
                foreach (string directory in directories)
                {
                    // Each subfolder is built and fully populated recursively before it is added,
                    // so a deep tree loads completely in one call.
                    var ctItem = new DirectoryCTItem(directory);
                    ctItem.Parent = this;
                    ctItem.HideFileExtension = HideFileExtension;
                    // Only the extension hiding flag and the file filter are passed down;
                    // ListFilesFirst, EnableLinks and the images keep the constructor defaults in
                    // subfolders.
                    ctItem.FileFilter = FileFilter;
                    ctItem.Initialise();
                    Children.Add(ctItem);
                }
            }
        }

        /// <summary>
        /// Gets the visual structure of the directory.
        /// </summary>
        public override VisualStructure VisualStructures
        {
            get { return _visualFolderStructure; }
        }


        /// <summary>
        /// Updates the visual structure of the directory.
        /// </summary>
        private void RefreshVisualStructure()
        {
            // Create the root visual structure for the directory if required
            if (_visualFolderStructure == null)
            {
                // The structure object is created once and reused on later refreshes, so views
                // already bound to it keep their reference.
                _visualFolderStructure = new VisualStructure();
                DirectoryInfo directoryInfo = new DirectoryInfo(DirectoryPath);
                
                // An explicit DirectoryName set before the first refresh wins over the folder's
                // own name.
                if (DirectoryName == null)
                {
                    DirectoryName = directoryInfo.Name;
                }
                _visualFolderStructure.Text = DirectoryName;
                _visualFolderStructure.ImageUri = DirectoryImage ?? PackUriHelper.CreateAssemblyRelativeUri("Images/CloseFolder.png");
                _visualFolderStructure.ExpandedImageUri = DirectoryImageExpanded ?? PackUriHelper.CreateAssemblyRelativeUri("Images/OpenFolder.png");
                _visualFolderStructure.DataObject = this;
            }
            else
            {
                // A nested folder holds only file store items, so its structure can be emptied
                // outright.
                if (Parent is DirectoryCTItem) // leave all stored items to the parent
                {
                    _visualFolderStructure.Clear();
                }
                else
                {
                    // For a root filestore we need to retain the sub-trees that do not derive from the FileStoreItem
                    // (these are added to the filestore view and need to be retained)
                    List<VisualStructure> visualStructures = new List<VisualStructure>();
                    // Entries are copied out first because the structure cannot be changed while
                    // it is being enumerated.
                    foreach (VisualStructure structure in _visualFolderStructure)
                    {
                        if (!(structure.DataObject is FileStoreItem))
                        {
                            visualStructures.Add(structure);
                        }
                    }
                    _visualFolderStructure.Clear();
                    foreach (var visualStructure in visualStructures)
                    {
                        _visualFolderStructure.Add(visualStructure);
                    }
                }
                
            }

            // Add the items that are visible to the visual structure
            foreach (CTItem ctItem in (List<CTItem>)Children)
            {
                // Only children that supply a visual structure are shown; others stay in Children
                // but are invisible.
                if (ctItem is IVisualStructureProvider)
                {
                    _visualFolderStructure.Add((ctItem as IVisualStructureProvider).VisualStructures);
                }
            }
        }

        private void RenamedHandler(object sender, RenamedEventArgs e)
        {
            if (MonitorDirectory)
            {
                // File system events arrive on a worker thread; Populate touches UI-bound
                // structures, so it is run synchronously on the dispatcher.
                System.Windows.Application.Current.Dispatcher.Invoke(Populate,
                                                                     DispatcherPriority.Normal);
            }
        }

        private void ChangedHandler(object sender, FileSystemEventArgs e)
        {
            if (MonitorDirectory)
            {
                // Any change event triggers a full repopulate of this folder and its subtree, not
                // an update of the single file.
                System.Windows.Application.Current.Dispatcher.Invoke(Populate,
                                                                     DispatcherPriority.Normal);
            }
        }

        public override void RemoveChild(CTItem child)
        {
            // The matching tree entry is removed before the child, found by reference on its
            // DataObject; if there is none only the child list changes.
            VisualStructure directoryItem = VisualStructures.FirstOrDefault(v => v.DataObject == child);
            if (directoryItem != null)
            {
                VisualStructures.Remove(directoryItem);
            }
            base.RemoveChild(child);
        }

        public override void RemoveAllChildren()
        {
            // Clears every visual entry, including the non file store subtrees that a root refresh
            // would keep.
            VisualStructures.Clear();
            base.RemoveAllChildren();
        }
    }
}
