/*
 * Models one project folder on disk and the devices it holds as child items, from new-project
 * setup or deserialisation through saving, save-as, closing and deletion. Load and Save hand the
 * actual file work to ProjectSerializer, while Loading/Saving events and the IsLoading, IsSaving
 * and IsUserSaved flags mark where each operation stands. Devices enter and leave through
 * InternalAddDrive and DeleteDrive, which keep the device count, the current device and the
 * per-protocol comms address cache in step. Selection changes from the shared selection manager
 * are traced back to a drive to update CurrentDevice. Online and offline switching is delegated
 * per drive to the online manager, and UI-bound work is marshalled onto the application
 * dispatcher.
 */
using FenveZa.ActivityShell.Application.Files;
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.ActivityShell.Contracts.Application.Objects;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.General;
using FenveZa.Common.Weak;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Slots;
using FenveZa.Transfers;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Archiving;
using FenveZa.Virgo.ProjectActivity.Constants;
using FenveZa.Virgo.ProjectActivity.Drives.Events;
using FenveZa.Virgo.ProjectActivity.Drives.Online;
using FenveZa.Virgo.ProjectActivity.Features;
using FenveZa.Virgo.ProjectActivity.Projects.Events;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Virgo.Project.Projects.Management;
using FenveZa.Virgo.Project.Projects.FileHandling;
using FenveZa.Virgo.Project.Projects.Serialization;
using FenveZa.Virgo.Project.Projects.Visual;
using FenveZa.Setup.Telemetry;
using NLog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Threading;

namespace FenveZa.Virgo.Project.Projects
{
    /// <summary>
    /// Implements several shell contracts at once; every Import field below is filled by the IoC
    /// call in the constructor, so instances are only usable once construction has finished.
    /// </summary>
    public sealed class Project : CTItem, IProject, IVisualStructureProvider, INotifyPropertyChanged, ITransferableItem, IRenamable
    {
        #region Events

        /// <summary>
        /// Loading/Loaded bracket deserialisation in Load, Saving/Saved bracket Save and the
        /// successful-validation branch of SaveAs, and Closing lets any handler cancel Close.
        /// </summary>
        public event EventHandler Loading;
        public event EventHandler Loaded;
        public event EventHandler Saving;
        public event EventHandler Saved;
        public event CancelEventHandler Closing;
        public event EventHandler Closed;
        public event EventHandler<ProjectChangedEventArgs> Changed;
        /// <summary>
        /// Raised after the drive is attached as a child but before NumberOfDevices and
        /// CurrentDevice are updated, so handlers still see the old count.
        /// </summary>
        public event EventHandler<DeviceAddedEventArgs> DeviceAdded;
        public event EventHandler<DeviceDeletedEventArgs> DeviceDeleted;
        /// <summary>
        /// Re-raised from the DriveReloader's own completion event with this project as sender.
        /// </summary>
        public event EventHandler<DeviceReloadedEventArgs> DeviceReloaded;
        /// <summary>
        /// Raised only when the assigned device differs by reference from the current one, carrying
        /// both old and new values.
        /// </summary>
        public event EventHandler<CurrentDeviceChangedEventArgs> CurrentDeviceChanged;

        #endregion

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// These fields stay null until IoC.SatisfyImports runs in the constructor; anything
        /// touching them earlier fails.
        /// </summary>
        [System.ComponentModel.Composition.Import] private IRecentFileManager _recentFileManager;
        [System.ComponentModel.Composition.Import] private ProjectFileExtension _projectFileExtension;
        /// <summary>
        /// Each feature is lazy, so its instance is only created when Value is first read in
        /// InitialiseProjectFeatures.
        /// </summary>
        [System.ComponentModel.Composition.ImportMany(typeof(IProjectFeature))]
        private IEnumerable<System.Lazy<IProjectFeature>> _projectFeatures;
        [System.ComponentModel.Composition.Import] private IProjectFilenameValidator _projectFilenameValidator;
        [System.ComponentModel.Composition.Import] private IProjectManager _projectManager;
        [System.ComponentModel.Composition.Import] private IOnlineManager _onlineManager;
        [System.ComponentModel.Composition.Import] private ISelectionManager _selection;

        private string _name;
        /// <summary>
        /// Full path of the project file itself, whereas FilePath holds only the containing
        /// directory.
        /// </summary>
        private string _filename;
        /// <summary>
        /// Set only through the Load overload that takes an archiver; Save calls it only when
        /// non-null.
        /// </summary>
        private IProjectArchiver _projectArchiver;
        /// <summary>
        /// Backs the PropertyChanged event below; handlers are added, removed and raised by the
        /// string key "PropertyChanged".
        /// </summary>
        private readonly Common.Weak.WeakEventManager WeakEventManager = new Common.Weak.WeakEventManager();
        private int _numberOfDevices;
        private VisualStructure _visualStructures;
        private IDevice _currentDevice;
        /// <summary>
        /// Remembers, per protocol, the address of the most recently added device;
        /// GetNextCommsAddress starts its search from here and overwrites happen on every add.
        /// </summary>
        private readonly Dictionary<Protocol, CommsAddress> _commsAddressOfLastAddedDevice = new Dictionary<Protocol, CommsAddress>();

        private readonly DriveReloader _driveReloader;

        internal Project()
        {
            // Must run before the SelectionChanged subscription on the next lines, because
            // _selection is only assigned by this call.
            IoC.SatisfyImports(this);
            ObjectGuid = CommonGuids.Project;
            ImageUri = Common.Utils.PackUriHelper.CreateAssemblyRelativeUri("/Images/ProjectIcon.png");
            // Paired with the unsubscribe in Dispose; without that the selection manager would
            // keep calling into a disposed project.
            _selection.SelectionChanged += OnSelectionChanged;
            
            _driveReloader = new DriveReloader();
            _driveReloader.DriveReloaded += OnDriveReloader_DriveReloaded;
        }

        #region Initialise and Loading

        /// <summary>
        /// Expects Name and FilePath to be set beforehand; builds the project file path from them
        /// and refuses paths of 260 characters or more, or a directory longer than 210. Example: a
        /// 205-character directory plus a 60-character name exceeds 260, so it returns false before
        /// any folder is created.
        /// </summary>
        internal bool InitialiseEmptyProject()
        {
            using (var action = TelemetryProvider.StartChildAction("New Empty Project", TelemetryProvider.Operations.ProjectOperationNew))
            {
                // Marking the project as not yet user-saved makes the first Save recreate the
                // folders before writing.
                IsUserSaved = false;
                _filename = Path.Combine(FilePath, Name + ProjectManager.DefaultProjectFileExtension);
                action.AddInfo("FilePath", _filename);
                // Short-circuit order matters: folders are only created once both length checks
                // have passed.
                if (_filename.Length >= 260 || FilePath.Length > 210 || !CreateFoldersForNewProject()) return false;
                InitialiseProjectFeatures();
                return true;
            }
        }

        /// <summary>
        /// Called at the end of both creation and loading, so every feature sees the project in its
        /// final initial state.
        /// </summary>
        private void InitialiseProjectFeatures()
        {
            foreach (var feature in _projectFeatures)
            {
                feature.Value.OnProjectCreation(this);
            }
        }

        public bool Load(string filename, IProjectArchiver archiver)
        {
            // Stored before loading so that later Save calls also write through this archiver.
            _projectArchiver = archiver;
            return Load(filename);
        }

        /// <summary>
        /// Sets IsLoading for the whole deserialisation so that drives added by the serializer do
        /// not become CurrentDevice; throws FileNotFoundException when the file is missing, after
        /// Loading has already been raised.
        /// </summary>
        public bool Load(string filename)
        {
            Requires.NotNullOrEmpty(filename, "filename");
            using (var action = TelemetryProvider.StartChildAction("Loading Project", TelemetryProvider.Operations.ProjectOperationOpen))
            {
                action.AddInfo("FilePath", filename);
                IsLoading = true;
                RaiseEvent(Loading);

                if (!File.Exists(filename))
                {
                    throw new FileNotFoundException();
                }
                _filename = filename;
                // The project's working folder is derived from the file location, so loading a
                // file also moves FilePath.
                FilePath = Path.GetDirectoryName(filename);

                var deserialiser = new ProjectSerializer(this);
                deserialiser.Load(_filename);
                // Metadata from the file replaces the current Meta only when the serializer
                // produced some.
                if (deserialiser.Meta != null)
                {
                    Meta = deserialiser.Meta;
                }

                // A loaded project already has its folders on disk, so later Save calls skip
                // CreateFoldersForNewProject.
                IsUserSaved = true;
                IsLoading = false;
                RaiseEvent(Loaded);

                // Features are notified after Loaded is raised, matching the order used for a new
                // empty project.
                InitialiseProjectFeatures();
                return true;
            }
        }

        #endregion

        #region Renaming Project

        /// <summary>
        /// Renaming is refused while any device is online; the current name is reported either way.
        /// </summary>
        public bool CanRename(out string currentName)
        {
            currentName = Name;
            return !IsAnyDeviceOnline;
        }

        /// <summary>
        /// Only a null, empty or whitespace-only name is rejected here; no character or length
        /// rules are applied.
        /// </summary>
        public bool IsValidName(string newName, out string errorMessage)
        {
            errorMessage = null;
            if (string.IsNullOrWhiteSpace(newName))
            {
                errorMessage = Strings.SR.RenameDialogError_Blank;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets the new name and saves immediately; if Save throws, the previous name is restored
        /// and false returned. The file path in _filename is not changed by this method.
        /// </summary>
        public bool Rename(string newName)
        {
            Requires.NotNullOrEmpty(newName, "newName");
            var previousName = Name;
            try
            {
                Name = newName;
                Save();
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, "Failed to rename project");
                Name = previousName;
                return false;
            }
            return true;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Raises PropertyChanged only on an actual change; the caller-member attribute supplies
        /// "Name" as the property name.
        /// </summary>
        public override string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged();
                }
            }
        }

        public Guid Guid { get; set; }

        public DateTime CreationDateTime { get; set; }

        /// <summary>
        /// WorkingDirectory simply mirrors FilePath, so its change notification is raised from
        /// here.
        /// </summary>
        public override string FilePath
        {
            get { return base.FilePath; }
            set
            {
                base.FilePath = value;
                RaisePropertyChanged("WorkingDirectory");
            }
        }

        public string WorkingDirectory
        {
            get { return FilePath; }
        }

        /// <summary>
        /// Null until Load, InitialiseEmptyProject or a successful SaveAs assigns _filename.
        /// </summary>
        public string ProjectFileName
        {
            get { return _filename; }
        }

        public string Description { get; set; }

        public string Author { get; set; }

        public string Notes { get; set; }

        public string Location { get; set; }

        public Uri ImageUri { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Treats a project with no file yet, or whose file is missing, as editable; otherwise the
        /// read-only attribute decides, and any failure reading attributes counts as not editable.
        /// </summary>
        public override bool IsEditable
        {
            get
            {
                if (string.IsNullOrEmpty(_filename) || !File.Exists(_filename))
                {
                    return true;
                }

                try
                {
                    FileInfo fi = new FileInfo(_filename);
                    return !fi.Attributes.HasFlag(FileAttributes.ReadOnly);
                }
                catch
                {
                    return false;
                }
            }
        }

        public bool IsLoading { get; private set; }

        public bool IsSaving { get; private set; }

        public bool IsUserSaved { get; private set; }

        /// <summary>
        /// Recomputed after each add and delete; notifies only when the count really changes.
        /// </summary>
        public int NumberOfDevices
        {
            get { return _numberOfDevices; }
            private set
            {
                if (_numberOfDevices != value)
                {
                    _numberOfDevices = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// A lazy query over the child list, so each enumeration reflects the children at that
        /// moment.
        /// </summary>
        public IEnumerable<IDevice> Devices
        {
            get { return _childItems.Where(child => child is IDevice).Select(child => (IDevice) child); }
        }

        public IDevice CurrentDevice
        {
            get { return _currentDevice; }
            set
            {
                if (_currentDevice != value)
                {
                    var oldDevice = _currentDevice;
                    _currentDevice = value;
                    CurrentDeviceChanged?.Invoke(this, new CurrentDeviceChangedEventArgs(oldDevice, value));
                }
            }
        }

        /// <summary>
        /// Re-evaluated on every read by scanning all devices for the Online state.
        /// </summary>
        public bool IsAnyDeviceOnline
        {
            get { return Devices.Any(d => d.OnlineState == OnlineState.Online); }
        }

        /// <summary>
        /// Public entry point that enforces the read-only check, throwing ProjectReadOnlyException,
        /// inside a telemetry scope; the boolean from InternalAddDrive is discarded.
        /// </summary>
        public void AddDrive(IDevice drive)
        {
            using (TelemetryProvider.StartChildAction(TelemetryProvider.GetDeviceSummaryString(drive), TelemetryProvider.Operations.ProjectOperationAddDrive, TelemetryProvider.GetFullDriveSummary(drive)))
            {
                VerifyCanModify();
                InternalAddDrive(drive);
            }
        }

        /// <summary>
        /// Skips the read-only check, so internal callers can add drives regardless of file
        /// attributes; any exception is logged and turned into a false result.
        /// </summary>
        internal bool InternalAddDrive(IDevice drive)
        {
            Requires.NotNull(drive, "drive");

            try
            {
                Logger.Info("Adding drive to project");
                if (ValidateDriveForAdding(drive))
                {
                    // Runs before the drive is attached, so the "last device" it inspects is the
                    // previously added one, and before caching so the cache records any defaulted
                    // address.
                    CheckCommsAddress(drive);
                    var settingsProvider = drive as IConnectionSettingsProvider;
                    if (settingsProvider != null)
                    {
                        // Overwrites the cached entry for this protocol, giving
                        // GetNextCommsAddress its next starting point.
                        _commsAddressOfLastAddedDevice[settingsProvider.Settings.Protocol] = settingsProvider.Settings.Address;
                    }

                    (drive as IDrive)?.ResetModifiedByUserAll();
                    AddChild(drive as CTItem);

                    DeviceAdded?.Invoke(this, new DeviceAddedEventArgs(drive));
                    NumberOfDevices = GetNumberOfDevices();
                    // During Load the current device stays null; after loading, the first drive
                    // added while none is current becomes current.
                    if (CurrentDevice == null && !IsLoading)
                    {
                        CurrentDevice = drive;
                    }

                    return true;
                }
                Logger.Error("Drive not valid for adding to project");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Failed to add drive to project");
            }
            return false;
        }

        /// <summary>
        /// The read-only check sits outside the try, so ProjectReadOnlyException reaches the caller
        /// while every other failure is only logged.
        /// </summary>
        public void DeleteDrive(IDevice drive)
        {
            Requires.NotNull(drive, "drive");

            VerifyCanModify();

            try
            {
                if (ValidateDriveForDeleting(drive))
                {
                    RemoveChild(drive as CTItem);
                    // Removes the drive's folder from disk after detaching it; folder deletion
                    // errors are logged inside the helper and do not stop the event below.
                    DeleteFolderContainingDrive(drive);

                    DeviceDeleted?.Invoke(this, new DeviceDeletedEventArgs(drive));

                    // The current device is always reset to the first remaining device, or null
                    // when none remain, even if the deleted drive was not current.
                    CurrentDevice = Devices?.FirstOrDefault();
                    NumberOfDevices = GetNumberOfDevices();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Failed to delete drive from project");
            }
        }

        /// <summary>
        /// Requests the <see cref="DriveReloader"/> to execute
        /// </summary>
        public bool ReloadDrive(IDevice drive)
        {
            // The drive is passed as IDrive, so a device that is not an IDrive reaches the
            // reloader as null; completion comes back through OnDriveReloader_DriveReloaded.
            var task = _driveReloader.Execute(this, drive as IDrive);
            return task;
        }

        #endregion

        #region Public

        /// <summary>
        /// Writes the project file, then the archive if one was supplied, then updates the
        /// recent-file list; failures are logged and rethrown, and the finally block clears
        /// IsSaving and raises Saved on both success and failure.
        /// </summary>
        public void Save()
        {
            IsSaving = true;
            using (var action = TelemetryProvider.StartChildAction("Saving " + Name, TelemetryProvider.Operations.ProjectOperationSave))
            {
                action.AddInfo("FilePath", FilePath);
                RaiseEvent(Saving);
                // A project that has never been written needs its directory and devices subfolder
                // created first; if that fails the method returns without writing.
                if (!IsUserSaved && !CreateFoldersForNewProject())
                {
                    return;
                }

                var serializer = new ProjectSerializer(this);

                try
                {
                    serializer.Save(_filename);

                    _projectArchiver?.Save(this);

                    LogRecentFileActivity();
                    IsUserSaved = true;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Failed to save project.");
                    throw;
                }
                finally
                {
                    IsSaving = false;
                    RaiseEvent(Saved);
                }
            }
        }

        /// <summary>
        /// Copies the whole project folder to a new location and rewrites the project file there
        /// under the new name; problems are reported through message dialogs rather than
        /// exceptions, and an empty target is ignored.
        /// </summary>
        public void SaveAs(string newFilename)
        {
            if (string.IsNullOrEmpty(newFilename))
            {
                return;
            }
                
            // A target equal to the current FilePath, compared ignoring case, falls back to a
            // plain Save.
            if (string.Equals(newFilename, FilePath, StringComparison.InvariantCultureIgnoreCase))
            {
                Save();
                return;
            }

            // Splits the target into folder and base name; for example D:\Work\Line1\Mixer.proj
            // gives folder D:\Work\Line1 and name Mixer.
            var newPath = Path.GetDirectoryName(newFilename);
            var newName = Path.GetFileNameWithoutExtension(newFilename);

            if (string.IsNullOrEmpty(newPath) || string.IsNullOrEmpty(newName))
            {
                return;
            }
                
            // Only a Successfull result proceeds; an existing project in the folder or a too-long
            // name gives a warning, any other result an error dialog.
            switch (ProjectFilenameValidator.ValidateName(newPath, newName, false, true))
            {
                case FilenameValidationResult.AlreadyContainsProject:
                    MessageDialog.Warning(Strings.SR.SaveAsDirectoryAlreadyHasProject, Strings.SR.SaveProjectAsTitle);
                    return;

                case FilenameValidationResult.NewNameTooLong:
                    MessageDialog.Warning(Strings.SR.SaveProjectAsPathTooLong, Strings.SR.SaveProjectAsTitle);
                    return;

                case FilenameValidationResult.Successfull:
                    IsSaving = true;
                    RaiseEvent(Saving);
                    // Captured before FilePath is reassigned, since the copy must read from the
                    // old folder.
                    var sourceDirectory = FilePath;

                    // When the copy fails the project keeps its old file, folder and name, but
                    // Saving and Saved are still both raised.
                    if (!TryCopyFilesToNewLocation(sourceDirectory, newPath))
                    {
                        Logger.Error("Failed to copy files to new location.");
                        MessageDialog.Error(Strings.SR.ProjectCreationFailed, Strings.SR.SaveProjectAsTitle);
                    }
                    else
                    {
                        // Project state moves to the new location only after the copy succeeded,
                        // and the project name is taken from the new file name.
                        _filename = newFilename;
                        FilePath = newPath;

                        Name = newName;
                        IsUserSaved = true;

                        try
                        {
                            // A fresh serializer is created after the state change so it writes
                            // the new name and path; unlike Save, the archiver is not called here
                            // and errors end in a dialog instead of being rethrown.
                            var newSerialiser = new ProjectSerializer(this);
                            newSerialiser.Save(newFilename);
                            LogRecentFileActivity();
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex, "Failed to save new project file");
                            MessageDialog.Error(Strings.SR.ProjectCreationFailed, Strings.SR.SaveProjectAsTitle);
                        }
                    }
                    IsSaving = false;
                    RaiseEvent(Saved);
                    break;

                default:
                    MessageDialog.Error(Strings.SR.ProjectCreationFailed, Strings.SR.SaveProjectAsTitle);
                    break;
            }
        }

        /// <summary>
        /// Takes every online drive offline first, without saving to non-volatile memory, and only
        /// then asks Closing handlers; a cancelled close leaves those drives offline. A read-only
        /// project is closed without saving, while any other Save exception propagates before
        /// Closed is raised.
        /// </summary>
        public bool Close()
        {
            using (TelemetryProvider.StartChildAction("Closing " + Name, TelemetryProvider.Operations.ProjectOperationClose))
            {
                bool cancel = false;
                GoOffline(ProjectOfflineOptions.None, ProjectOfflineNVsaveOptions.None);

                if (Closing != null)
                {
                    var args = new CancelEventArgs();
                    Closing(this, args);
                    cancel = args.Cancel;
                }

                if (!cancel)
                {
                    try
                    {
                        Save();
                    }
                    catch (ProjectReadOnlyException)
                    {
                    }
                    RaiseEvent(Closed);
                }
                return !cancel;
            }
        }

        /// <summary>
        /// Closes (and therefore saves) first, then recursively deletes the entire project folder
        /// and drops the file from the recent-file list; any failure in these steps returns false.
        /// </summary>
        public bool Delete()
        {
            if (!Close())
            {
                return false;
            }

            try
            {
                Directory.Delete(FilePath, true);
                _recentFileManager.Remove(_filename);
                _recentFileManager.Save();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Falls back to CreationDateTime when the project file does not exist yet.
        /// </summary>
        public DateTime GetFileLastSaveTime()
        {
            var file = new FileInfo(_filename);
            return file.Exists ? file.LastWriteTime : CreationDateTime;
        }

        /// <summary>
        /// Collapses and drops the cached visual tree so the next VisualStructures read builds a
        /// new one, then reassigns this project as the manager's current project.
        /// </summary>
        public void RebuildTree()
        {
            if (_visualStructures != null)
            {
                if (_visualStructures.IsExpanded)
                {
                    _visualStructures.IsExpanded = false;
                }
                _visualStructures = null;
            }

            _projectManager.CurrentProject = this;
        }

        /// <summary>
        /// Built lazily on first access and cached until RebuildTree or Dispose clears it.
        /// </summary>
        public VisualStructure VisualStructures
        {
            get
            {
                if (_visualStructures == null)
                {
                    _visualStructures = new ProjectVisualStructure(this);
                }
                return _visualStructures;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Only CTItem-based devices carry a folder path; a missing folder is skipped and deletion
        /// errors are logged rather than thrown.
        /// </summary>
        private static void DeleteFolderContainingDrive(IDevice drv)
        {
            if (drv is CTItem)
            {
                var drivePath = (drv as CTItem).FilePath;
                if (Directory.Exists(drivePath))
                {
                    try
                    {
                        Directory.Delete(drivePath, true);
                    } 
                    catch (Exception ex) { Logger.Error(ex, "Failed to delete drive folder {0}", drivePath); }
                }
            }
        }
        
        /// <summary>
        /// Creates the project folder and its devices subfolder; both calls succeed quietly when
        /// the folders already exist, and any failure is logged and reported as false.
        /// </summary>
        private bool CreateFoldersForNewProject()
        {
            try
            {
                Directory.CreateDirectory(FilePath);
                Directory.CreateDirectory(Path.Combine(FilePath, FilePaths.DevicesFolderName));
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Unable to create project directory.");
            }
            return false;
        }

        /// <summary>
        /// Runs on the UI thread; records the file path, name, current time and a device summary,
        /// falling back to the generic description text when the summary is empty.
        /// </summary>
        public void LogRecentFileActivity()
        {
            InvokeOnMainThread(() =>
                                   {
                                       var imageUri = _projectFileExtension.EnabledImageUri;
                                       var recentFilesManager = _recentFileManager;
                                       var recentFile = new RecentFile(_filename, Name, DateTime.Now)
                                                            {ImageUri = imageUri};
                                       var summary = CreateDescriptionSummary();
                                       recentFile.Description = string.IsNullOrEmpty(summary)
                                                                    ? Strings.SR.RecentFileDescription
                                                                    : summary;
                                       recentFilesManager.Add(recentFile);
                                       recentFilesManager.Save();
                                   });
        }

        /// <summary>
        /// Groups the device children by their classifier's device name and formats one piece per
        /// group, using the numbered format when a group holds more than one drive. Example: two
        /// drives sharing one device name give a single piece formatted with that name and the
        /// count 2.
        /// </summary>
        private string CreateDescriptionSummary()
        {
            var projDevices = Children.Where(p => p is IDevice).Cast<IDevice>().ToList();
            if (!projDevices.Any()) return string.Empty;
            // Group drives by device name
            var devSummary = projDevices
                .GroupBy(d => new {d.Classifier.DeviceName},
                         (key, group) => new {DeviceName = key.DeviceName, Drives = group.ToList()});

            string descriptionSummary = string.Empty;
            foreach (var device in devSummary)
            {
                descriptionSummary += string.Format((device.Drives.Count == 1
                                                         ? Strings.SR.RecentFileDescriptionProjectSummary
                                                         : Strings.SR.RecentFileDescriptionProjectSummaryWithNumero),
                                                    device.DeviceName,
                                                    device.Drives.Count);
            }
            // The last two characters of the concatenated text are cut off, so each formatted
            // piece is expected to end with at least two characters.
            return descriptionSummary.Substring(0, descriptionSummary.Length - 2);
        }

        /// <summary>
        /// Guards every user-driven modification; throws rather than returning so callers cannot
        /// ignore a read-only project.
        /// </summary>
        private void VerifyCanModify()
        {
            if (!IsEditable)
            {
                throw new ProjectReadOnlyException(this);
            }
        }

        /// <summary>
        /// The delegate is passed by value, so the handler list is fixed at the moment of the call.
        /// </summary>
        private void RaiseEvent(EventHandler ev)
        {
            if (ev != null)
            {
                ev(this, EventArgs.Empty);
            }
        }

        private bool ValidateDriveForAdding(IDevice drive)
        {
            return true;
        }

        /// <summary>
        /// Rejects a drive that is not among this project's children, logging the reason.
        /// </summary>
        private bool ValidateDriveForDeleting(IDevice drive)
        {
            if (!_childItems.Contains(drive as CTItem))
            {
                Logger.Error("Cannot delete drive because it does not exist.");
                return false;
            }
            return true;
        }

        #endregion

        #region Private Helpers

        /// <summary>
        /// Fills in a blank comms address only; a device that already has an address keeps it. The
        /// first device in an empty project gets address "1", and later devices get one more than
        /// the previous device's numeric address on the same COM port, for example "5" gives "6".
        /// When the previous device uses an IP address the new address stays blank.
        /// </summary>
        private void CheckCommsAddress(IDevice drive)
        {
            var settingsProvider = drive as IConnectionSettingsProvider;
            if (settingsProvider is null) return;
            if (settingsProvider.Settings.Address == null || string.IsNullOrEmpty(settingsProvider.Settings.Address.Address))
            {
                // If the Network/Serial is blank then apply default address.
                if (!Devices.Any())
                {
                    // if this is the first device then just give an id of 1.
                    settingsProvider.Settings.Address = new CommsAddress("1", 0, 1);
                }
                else
                {
                    var lastDevice = Devices.Last();
                    if (lastDevice == null)
                        return;

                    var lastSettingsProvider = lastDevice as IConnectionSettingsProvider;
                    if (lastSettingsProvider is null ) return;

                    if (!lastSettingsProvider.Settings.Address.IsIPAddress)
                    {
                        var parse = -1;
                        // TryParse writes 0 on failure, replacing the initial -1, so a non-numeric
                        // previous address leads to "1".
                        int.TryParse(lastSettingsProvider.Settings.Address.Address, out parse);
                        parse++;
                        settingsProvider.Settings.Address = new CommsAddress(parse.ToString(CultureInfo.InvariantCulture), 0, lastSettingsProvider.Settings.Address.ComPort);
                    }
                }
            }
        }

        
        /// <summary>
        /// Counts device children at the moment of the call; used to refresh NumberOfDevices after
        /// adds and deletes.
        /// </summary>
        private int GetNumberOfDevices()
        {
            return Children.Where(p => p is IDevice).Count();
        }

        #endregion

        #region DriveReloader

        /// <summary>
        /// Forwards the <see cref="DriveReloader"/>'s completion event to the possible listeners
        /// </summary>
        private void OnDriveReloader_DriveReloaded(object sender, DeviceReloadedEventArgs e)
        {
            // Re-raised with the project as sender, so listeners subscribe to the project rather
            // than to the reloader.
            DeviceReloaded?.Invoke(this, e);
        }

        #endregion

        #region INotifyPropertyChanged

        /// <summary>
        /// Add and remove go through the weak event manager by name rather than through a delegate
        /// field.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { WeakEventManager.AddEventHandler(value, "PropertyChanged"); }
            remove { WeakEventManager.RemoveEventHandler(value, "PropertyChanged"); }
        }

        /// <summary>
        /// The caller-member attribute fills in the calling property's name, so property setters
        /// can call this without arguments.
        /// </summary>
        private void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            WeakEventManager.HandleEvent("PropertyChanged", this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region ITransferable

        /// <summary>
        /// A project contributes no transfer job of its own and reports no transferable children.
        /// </summary>
        public ITransferJob GetTransferJob(TransferDirection direction) => null;

        public string TransferCategoryId => "Project";

        public bool HasTransferableChildren => false;

        #endregion

        #region Selection tracking to update current drive

        /// <summary>
        /// Ignores empty selections and unwraps selection holders before looking for a drive; if
        /// the selection does not lead to a drive of this project, CurrentDevice is left unchanged.
        /// </summary>
        private void OnSelectionChanged(object sender, SelectionChangedArgs args)
        {
            object obj = args.Provider?.CurrentSelection;
            if (obj == null) return;

            // if it's a selection holder then we need to get the object pointed-to
            if (obj is ISelection) 
                obj = ((ISelection)obj).SelectedObject;

            // Now we have an object, try and find whether it's related to a drive
            var driveInProject = FindDrive(obj, true);

            if (driveInProject != null)
                CurrentDevice = driveInProject;
        }

        /// <summary>
        /// Resolves any selected object to its drive: directly, via an option's parent drive, a
        /// visual node's ancestor or a CTItem parent chain, or by recursing through the Owner of
        /// parameters, menus, devices, parameter files and slot data. The checks run in this order,
        /// so an object matching several types takes the first matching branch.
        /// </summary>
        private IDrive FindDrive(object obj, bool mustBeInProject)
        {
            IDrive drive = obj as IDrive;

            if (drive == null)
            {
                if (obj is IOption)
                    drive = ((IOption)obj).ParentDrive;
                else if (obj is VisualStructure)
                    drive = ((VisualStructure)obj).FindAncestor<IDrive>();
                else if (obj is CTItem)
                    drive = CTItem.RecursiveParentLookup<IDrive>(obj as CTItem) as IDrive;
                else if (obj is IParameter)
                    drive = FindDrive(((IParameter)obj).Owner, mustBeInProject);
                else if (obj is IMenu)
                    drive = FindDrive(((IMenu)obj).Owner, mustBeInProject);
                else if (obj is IDevice)
                    drive = FindDrive(((IDevice)obj).Owner, mustBeInProject);
                else if (obj is IParameterFile)
                    drive = FindDrive(((IParameterFile)obj).Owner, mustBeInProject);
                else if (obj is IFileSlotData)
                    drive = FindDrive(((IFileSlotData)obj).Owner, mustBeInProject);
            }

            // When membership is required, the drive must be a CTItem whose direct parent is this
            // project; drives belonging to other projects yield null.
            if (drive != null && mustBeInProject && !(drive is CTItem && ((CTItem)drive).Parent == this))
                return null;
            return drive;
        }

        /// <summary>
        /// Starts from the cached last-added address for the protocol; if there is none or it is
        /// taken, falls back to the highest address already used for that protocol and port. With
        /// neither, a fixed protocol-specific default is returned directly, without checking
        /// whether it is in use.
        /// </summary>
        public CommsAddress GetNextCommsAddress(Protocol protocol, int comPort = 0)
        {
            CommsAddress cachedAddress;
            _commsAddressOfLastAddedDevice.TryGetValue(protocol, out cachedAddress);
            if (cachedAddress == null || IsCommsAddressInUse(cachedAddress))
            {
                cachedAddress = GetHighestUsedAddress(protocol, comPort);
                if (cachedAddress == null)
                {
                    if (protocol == Protocol.Network)
                        return CommsAddress.CreateIPAddress("(192.168.1.100).0");
                    else if (protocol == Protocol.Bluetooth)
                        return CommsAddress.CreateBluetoothAddress("0");
                    else if (protocol == Protocol.TwinCatAds)
                        return CommsAddress.CreateTwinCATADSAddress("0.0.0.0.0.0");
                    else
                    {
                        // For serial protocols with no port given, the first system port named
                        // "COM" followed by a number is used; if none parses, port 1 is chosen,
                        // always with unit address 1.
                        if (comPort == 0)
                        {
                            // Example: ports "COM3" and "COM7" give comPort 3; a failed parse
                            // resets comPort to 0, so the loop keeps looking.
                            foreach (string port in SerialPort.GetPortNames())
                                if (port.StartsWith("COM") && int.TryParse(port.Substring(3), out comPort))
                                    break;
                        }
                        return CommsAddress.CreateRTUAddress(1, 0, comPort == 0 ? 1 : comPort);
                    }
                }
            }

            // Steps through GetNext successors until an unused address is found; if the sequence
            // ends in null, the first, still-used address is returned.
            var firstSelected = cachedAddress;
            if (IsCommsAddressInUse(cachedAddress))
            {
                do
                {
                    cachedAddress = cachedAddress.GetNext();
                    if (cachedAddress != null && !IsCommsAddressInUse(cachedAddress))
                        break;
                } while (cachedAddress != null);
            }
            return cachedAddress ?? firstSelected;
        }

        #endregion

        #region IProject compliance
        /// <summary>
        /// Maps the options to a mismatch behaviour, with Warn taking priority over ConnectAll
        /// because it is checked later. Only offline drives are tried, and without PartialSuccess
        /// the first failure ends the loop with false. The success flag is overwritten by each
        /// attempt, so the result reflects the last drive tried, and a project with no offline
        /// drives returns false.
        /// </summary>
        public bool GoOnline(ProjectOnlineOptions options = ProjectOnlineOptions.None)
        {
            MismatchBehaviour mBehaviour = MismatchBehaviour.Cancel;
            bool acceptPartialSuccess = false;
            if (options != ProjectOnlineOptions.None)
            {
                if (options.HasFlag(ProjectOnlineOptions.ConnectAll))
                {
                    mBehaviour = MismatchBehaviour.Connect;
                }

                if (options.HasFlag(ProjectOnlineOptions.PartialSuccess))
                {
                    acceptPartialSuccess = true;
                }

                if (options.HasFlag(ProjectOnlineOptions.Warn))
                {
                    mBehaviour = MismatchBehaviour.Prompt;
                }
            }

            var anySuccess = false;

            foreach (var device in Devices)
            {
                var drv = device as IDrive;
                if (drv is null || drv.OnlineState != OnlineState.Offline)
                    continue;
                {
                    anySuccess = _onlineManager.SetDriveOnline(drv, mBehaviour, DriveOnlineOptions.SilentMode);
                
                    if (!anySuccess && !acceptPartialSuccess)
                    {
                        return false;
                    }
                }
            }

            return anySuccess;
        }

        /// <summary>
        /// Always works silently and adds the non-volatile save flag when requested. Only online
        /// drives are touched, and without PartialSuccess the first failure returns false at once.
        /// With no online drives the result is true.
        /// </summary>
        public bool GoOffline(ProjectOfflineOptions options, ProjectOfflineNVsaveOptions saveOptions)
        {
            var opts = DriveOfflineOptions.SilentMode;
            if (saveOptions.HasFlag(ProjectOfflineNVsaveOptions.Save))
            {
                opts |= DriveOfflineOptions.SaveNonVolatile;
            }

            bool acceptPartialSuccess = false;

            if (options != ProjectOfflineOptions.None)
            {
                if (options.HasFlag(ProjectOfflineOptions.PartialSuccess))
                {
                    acceptPartialSuccess = true;
                }
            }

            bool result = true;
            foreach (var device in Devices)
            {
                var drv = device as IDrive;
                if (drv is null || drv.OnlineState != OnlineState.Online)
                    continue;
                {
                    // Dispatcher.Invoke blocks until the UI thread has run the call, so result is
                    // assigned before it is tested below.
                    Application.Current.Dispatcher.Invoke(() => result = _onlineManager.SetDriveOffline(drv, opts));
                    if (!result && !acceptPartialSuccess)
                    {
                        return false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns True if any device in the project has the same comms address as the supplied one.
        /// </summary>
        private bool IsCommsAddressInUse(CommsAddress address)
        {
            foreach (var device in Devices)
            {
                var deviceWithCommsAddress = device as IConnectionSettingsProvider;
                if (deviceWithCommsAddress != null && deviceWithCommsAddress.Settings.Address == address)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Scans the project for the device with the highest comms address, and returns that address.  If no device can be
        /// found with a valid commsaddress then it returns null.
        /// </summary>
        private CommsAddress GetHighestUsedAddress(Protocol protocol, int comPort = 0)
        {
            CommsAddress highestAddress = null;
            foreach (var device in Devices)
            {
                var deviceWithSettings = device as IConnectionSettingsProvider;
                if (deviceWithSettings != null && deviceWithSettings.Settings.Protocol == protocol)
                {
                    if (comPort == 0 || comPort == deviceWithSettings.Settings.ComPort)
                    {
                        if (highestAddress == null || highestAddress < deviceWithSettings.Settings.Address)
                            highestAddress = deviceWithSettings.Settings.Address;
                    }
                }
            }
            return highestAddress;
        }

        /// <summary>
        /// Copy files in a directory to a new destination
        /// </summary>
        /// <param name="oldlocation">Source</param>
        /// <param name="newlocation">Destination</param>
        private bool TryCopyFilesToNewLocation(string oldlocation, string newlocation)
        {
            if (!string.Equals(newlocation, oldlocation, StringComparison.InvariantCultureIgnoreCase))
            {
                FileHandling.ProjectFilesHelper.Copy(oldlocation, newlocation);
                if (!ProjectFilesHelper.RemoveProjectFile(newlocation, Name))
                {
                    Logger.Warn("Error removing the old .ctproject file on a project SaveAs to a new location");
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs the action inline when already on the UI thread; otherwise it blocks on a
        /// synchronous dispatcher Invoke until the action has finished.
        /// </summary>
        private void InvokeOnMainThread(Action method)
        {
            Dispatcher dispatcher = Application.Current.Dispatcher;
            if (dispatcher.CheckAccess())
            {
                method();
            }
            else
            {
                dispatcher.Invoke(DispatcherPriority.Normal, method);
            }
        }

        #endregion IProject compliance

        #region IDisposable

        /// <summary>
        /// Performs all teardown on the UI thread: detaches both event subscriptions, clears the
        /// current device without raising CurrentDeviceChanged, disposes the cached visual tree and
        /// then calls the base Dispose.
        /// </summary>
        public override void Dispose()
        {
            InvokeOnMainThread(
                () =>
                    {
                        _selection.SelectionChanged -= OnSelectionChanged;

                        if (_driveReloader != null)
                        {
                            _driveReloader.DriveReloaded -= OnDriveReloader_DriveReloaded;
                        }

                        // Clear or dispose local fields
                        _currentDevice = null;
                        if (_visualStructures != null)
                        {
                            _visualStructures.Dispose();
                            _visualStructures = null;
                        }

                        base.Dispose();
                    });
        }

        #endregion
    }
}
