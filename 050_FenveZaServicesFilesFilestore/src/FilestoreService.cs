/*
 * Exposes one directory on disk as a file store. Initialise sets the store id and path and creates
 * the directory if needed. The tree of DirectoryCTItem nodes is then built lazily on the first
 * read of StructureRoot or VisualStructures. Display and filter settings are copied into the root
 * only when it is built; after that, only IsMonitoring and MovePath push changes into the existing
 * root. Adding files, refreshing and path moves all work through that cached root, and property
 * changes go out through a weak event manager.
 */
namespace FenveZa.Services.Files.Filestore
{
    using ActivityShell.UI.VisualStructure;
    using Common.Weak;
    using Core.Data;
    using FenveZa.Files;
    using NLog;
    using PropertyCollection;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using Common.Utils;
    using CTItems;

    /// <summary>
    /// Non-shared creation gives each import its own service, so each store keeps its own path and
    /// tree.
    /// </summary>
    [Export(typeof(IFilestoreService))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FilestoreService : IFilestoreService, IVisualStructureProvider, INotifyPropertyChanged
    {
        [SuppressMessage( "Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes", Justification = "Log is thread-safe" )]
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Holds PropertyChanged subscriptions by event name; the event accessors and
        /// RaisePropertyChanged both go through it.
        /// </summary>
        private readonly WeakEventManager WeakEventManager = new WeakEventManager();
        
        /// <summary>
        /// Null until the tree is first built. Refresh and AddFile use it directly, so
        /// StructureRoot or VisualStructures must have been read before they are called.
        /// </summary>
        private DirectoryCTItem _filestoreRootNode;
        private bool _isMonitoring;
        private CTItem _parent;
        
        /// <summary>
        /// Defaults are to walk subfolders, match every file, show extensions and list folders
        /// before files.
        /// </summary>
        public FilestoreService()
        {
            _isMonitoring = false;
            TraverseDirectories = true;
            FileFilter = "*.*";
            AddFilesFilter = GeneralFileExtensions.AllFilesFilterText;
            HideFileExtensions = false;
            ListFilesFirst = false;
            DirectoryNodeImage = PackUriHelper.CreateAssemblyRelativeUri("Images\\CloseFolder.png");
            DirectoryNodeImageExpanded = PackUriHelper.CreateAssemblyRelativeUri("Images\\OpenFolder.png");
        }

        /// <summary>
        /// Lists only the immediate subdirectories. A missing directory throws
        /// DirectoryNotFoundException instead of returning an empty array.
        /// </summary>
        public string[] DirectoryListing(string directoryPath)
        {
            if (Directory.Exists(directoryPath))
            {
                return Directory.GetDirectories(directoryPath);
            }

            throw new DirectoryNotFoundException("[FilestoreService] could not find the directory. (Directory Listings)");
        }

        /// <summary>
        /// Works the same way as DirectoryListing but returns the immediate files.
        /// </summary>
        public string[] FileListings(string directoryPath)
        {
            if (Directory.Exists(directoryPath))
            {
                return Directory.GetFiles(directoryPath);
            }

            throw new DirectoryNotFoundException("[FilestoreService] could not find the directory. (Directory Listings)");
        }

        public event EventHandler ContentChanged;

        public Guid StoreIdentifier { get; private set; }

        public string Path { get; private set; }

        public string RootTitle { get; set; }

        public Uri RootImage { get; set; }

        public Uri RootImageExpanded { get; set; }

        public Uri DirectoryNodeImage { get; set; }

        public Uri DirectoryNodeImageExpanded { get; set; }

        public bool IsInitialised { get; private set; }

        public bool TraverseDirectories { get; set; }

        public bool ListFilesFirst { get; set; }

        public bool HideFileExtensions { get; set; }

        public string FileFilter { get; set; }

        public string AddFilesFilter { get; set; }

        public bool EnableLinks { get; set; }

        public CTItem RootNode
        {
            get { return _filestoreRootNode; }
        }

        public bool IsMonitoring
        {
            get
            {
                return _isMonitoring;
            }

            set
            {
                // A value is applied only when it changes. It goes to an existing root at once,
                // and a root built later picks it up in CreateStructureFromPath.
                if (_isMonitoring != value)
                {
                    _isMonitoring = value;
                    if (_filestoreRootNode != null)
                    {
                        _filestoreRootNode.MonitorDirectory = _isMonitoring;
                    }

                    RaisePropertyChanged("IsMonitoring");
                }
            }
        }

        /// <summary>
        /// Must run before GetFiles, StructureRoot or VisualStructures, which otherwise throw
        /// FilestoreUninitialisedException. Because a missing directory is created, the store path
        /// exists once this returns.
        /// </summary>
        public void Initialise(Guid storeidentifier, string path, CTItem parent)
        {
            Path = path;
            _parent = parent;
            StoreIdentifier = storeidentifier;

            Log.Info("FileStore service initialising for path {0}. Filter={1}, Monitor={2}", path, FileFilter, IsMonitoring);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            IsInitialised = true;
            RaisePropertyChanged("IsInitialised");
        }

        public void MovePath(string newpath)
        {
            // We only change the path if we have been initialised, which is only called when the MPM initialises. This is really to ensure
            // we don't have a path change during startup, which could happen if the loaded properties haven't been activated yet
            if (IsInitialised)
            {
                Log.Info("FileStore service change from path {0} to {1}", Path, newpath);

                Path = newpath;
                if (!Directory.Exists(Path))
                {
                    Directory.CreateDirectory(Path);
                }

                // If StructureRoot or VisualStructures was never read, the tree is not built yet
                // and will be built lazily from the new path.
                if (_filestoreRootNode != null)
                {
                    // The existing root is pointed at the new path and rebuilt in place, so
                    // anything holding RootNode keeps the same object.
                    _filestoreRootNode.DirectoryPath = newpath;
                    _filestoreRootNode.Initialise();
                }
            }
        }

        public string[] GetFiles()
        {
            if (!IsInitialised)
            {
                throw new FilestoreUninitialisedException();
            }

            // Returns only files directly in the store path, without subfolders and without
            // applying FileFilter.
            return Directory.GetFiles(Path);
        }

        public CTItem StructureRoot
        {
            get
            {
                // The first read builds and caches the tree, and later reads return the same root.
                if (_filestoreRootNode != null)
                {
                    return _filestoreRootNode;
                }

                return CreateStructureFromPath();
            }
        }

        public void Refresh()
        {
            _filestoreRootNode.Initialise();
        }

        public bool IsLocationInStore(string location)
        {
            return IsSubfolder(Path, location);
        }

        /// <summary>
        /// Walks upward from the child's parent, so the store root itself does not count as inside
        /// the store. With parent "C:\Store", "C:\Store\sub\a.prm" checks "C:\Store\sub" and then
        /// "C:\Store" and returns true. "C:\Store" checks only "C:\" and returns false.
        /// </summary>
        private bool IsSubfolder(string parentPath, string childPath)
        {
            var parentUri = new Uri(parentPath);

            var child = new DirectoryInfo(childPath).Parent;
            while (child != null)
            {
                if (new Uri(child.FullName) == parentUri)
                {
                    return true;
                }

                child = child.Parent;
            }

            return false;
        }

        public void AddFile(string folderpath, string filepath, bool linkedfile = false)
        {
            // Get the file into the right location for the folderpath and then refresh
            if (folderpath == string.Empty)
            {
                _filestoreRootNode.AddFileToDirectory(filepath, linkedfile);
            }
            else
            {
                string[] directoryStructure = folderpath.Split('\\');
                DirectoryCTItem directoryNode = _filestoreRootNode;

                for (int i = 0; i < directoryStructure.Count(); i++)
                {
                    if (directoryNode != null)
                    {
                        // A segment with no matching child sets the node to null, and the check
                        // above skips the remaining segments. The file is then not added, though
                        // Refresh still runs.
                        directoryNode = directoryNode.Children.FirstOrDefault(item => item.Name == directoryStructure[i]) as DirectoryCTItem;
                    }
                }

                if (directoryNode != null)
                {
                    directoryNode.AddFileToDirectory(filepath, linkedfile);
                }
            }

            // Rebuilds the root after each call, so AddFiles refreshes once per file.
            Refresh();
        }

        public void AddFiles(string folderpath, IEnumerable<string> filepaths, bool linkedfile = false)
        {
            foreach (string file in filepaths)
            {
                this.AddFile(folderpath, file, linkedfile);
            }
        }

        private void RenamedHandler(object sender, RenamedEventArgs e)
        {
            RaiseContentChangedEvent();
        }

        private void ChangedHandler(object sender, FileSystemEventArgs e)
        {
            RaiseContentChangedEvent();
        }

        /// <summary>
        /// Raised only when there are subscribers, and public so other code can signal a change.
        /// </summary>
        public void RaiseContentChangedEvent()
        {
            if (ContentChanged != null)
            {
                ContentChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Creates a hierarchy of CTItems based on the folder structure inside the file store.
        /// </summary>
        /// <returns>A <see cref="CTItem"/> populated with folder and file nodes representing the file store directory.</returns>
        private CTItem CreateStructureFromPath()
        {
            if (!IsInitialised)
            {
                throw new FilestoreUninitialisedException();
            }

            if (Directory.Exists(Path))
            {
                // All current display and filter settings are copied into the new root here.
                // Changing them later does not affect this tree.
                var item = new DirectoryCTItem(Path) { Parent = _parent, TraverseDirectories = TraverseDirectories, HideFileExtension = HideFileExtensions, MonitorDirectory = IsMonitoring, FileFilter = FileFilter, AddFilesFilter = AddFilesFilter, ListFilesFirst = ListFilesFirst, EnableLinks = EnableLinks, DirectoryImage = DirectoryNodeImage, DirectoryImageExpanded = DirectoryNodeImageExpanded, DirectoryName = RootTitle };
                item.Initialise();

                _filestoreRootNode = item;
                return item;
            }

            // Initialise and MovePath both create the directory, so this is reached only if it was
            // removed after that.
            throw new DirectoryNotFoundException("[FilestoreService] could not find the directory. (Directory Listings)");
        }
        
        public VisualStructure VisualStructures
        {
            get
            {
                if (_filestoreRootNode == null)
                {
                    this.CreateStructureFromPath();
                }

                var baseStructure = ((IVisualStructureProvider)_filestoreRootNode).VisualStructures;
                if (baseStructure != null)
                {
                    // Custom root icons replace the root node's own images only when they are set.
                    if (RootImage != null)
                    {
                        baseStructure.ImageUri = RootImage;
                    }

                    if (RootImageExpanded != null)
                    {
                        baseStructure.ExpandedImageUri = RootImageExpanded;
                    }
                }

                return ((IVisualStructureProvider)_filestoreRootNode).VisualStructures;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            // Subscriptions are stored in the weak event manager rather than in a delegate field.
            add
            {
                WeakEventManager.AddEventHandler(value, "PropertyChanged");
            }

            remove
            {
                WeakEventManager.RemoveEventHandler(value, "PropertyChanged");
            }
        }

        private void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            WeakEventManager.HandleEvent("PropertyChanged", this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
