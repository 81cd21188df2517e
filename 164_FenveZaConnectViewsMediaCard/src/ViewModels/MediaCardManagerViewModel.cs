/*
 * Backs a drive view that lists hot-pluggable SD media cards and the files on the selected card.
 * From this view the user can prepare a card, write drive parameters to it, delete files, open a
 * file read-only in the parameter file editor, or load a file into a new, offline or online drive.
 * After MEF satisfies the imports, the project's device events and the card manager's change event
 * keep ProjectDrives and AvailableCards current. Selecting a card selects its first file, and the
 * text properties derived from SelectedFile then describe that file. Parameter data moves between
 * card, disk and drives as IParameterFile objects, raw parameter files and named shell commands
 * looked up at run time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using NLog;
using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Common;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Services.Devices;
using FenveZa.Services.Files;
using FenveZa.Connect.Views.MediaCard.Dialogs;
using FenveZa.Connect.Views.MediaCard.Properties;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Raw;
using FenveZa.Parameters.Values;
using PValue = FenveZa.Parameters.Values.PValue;
using FenveZa.Services.MediaCard;
using FenveZa.Services.UI.Views;
using FenveZa.Slots;
using FenveZa.UICommon.WPFCustomControls;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Drives.Events;
using FenveZa.Virgo.ProjectActivity.Drives.Management;
using FenveZa.Virgo.ProjectActivity.Projects.Management;

namespace FenveZa.Connect.Views.MediaCard.ViewModels
{
    /// <summary>
    /// View model for managing a media card.
    /// </summary>
    [ExportDriveView("Connect.Views.SDCardManager")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MediaCardManagerViewModel : DriveViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// The Nlog logger for this class, which can be used for logging in static methods.
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Backing field for SelectedCard. Assign it through the property so that the file
        /// selection and the dependent notifications follow.
        /// </summary>
        private IMediaCard _selectedCard;
        /// <summary>
        /// Names of shell commands resolved through ICommandManager when they are needed. If a name
        /// has no registered command, the action that depends on it does nothing and shows no
        /// message.
        /// </summary>
        private const string OpenParFileEditorCommandName = "Views.ParameterFileEditor.OpenFile";
        private const string TransferPhysicalDriveToFileCommandName = "TransferPhysicalDriveToFileCommand";
        private const string TransferFileToPhysicalDriveCommandName = "TransferFileToPhysicalDriveCommand";
        /// <summary>
        /// Filter passed to every RawParameterFile.CreateFromParameterFileWithOptions call in
        /// OnSaveParameters, whatever the source of the parameters.
        /// </summary>
        private const ParameterFilter DefaultParameterFilter = ParameterFilter.SystemParameters | ParameterFilter.StandardSettableParameters;
        /// <summary>
        /// Backing field for SelectedFile. Assign it through the property so that the four derived
        /// text properties are notified.
        /// </summary>
        private IMediaCardFileInfo _selectedFile;

        /// <summary>
        /// Command backing fields. Each is created on the first read of its property and reused
        /// afterwards, so bindings always get the same instance.
        /// </summary>
        private ICommand _prepareCommand;
        private ICommand _saveParametersCommand;
        private ICommand _loadFileCommand;
        private ICommand _viewFileCommand;
        private ICommand _deleteFileCommand;
        private ICommand _refreshCardListCommand;
        private ICommand _refreshFileListCommand;

        /// <summary>
        /// Used to enumerate cards, to start and stop monitoring, and as the source of
        /// MediaCardsChanged.
        /// </summary>
        [Import]
        public IMediaCardManager MediaCardManager { get; set; }

        /// <summary>
        /// Supplies CurrentProject, which is read once in OnImportsSatisfied.
        /// </summary>
        [Import]
        public IProjectManager ProjectManager { get; set; }

        /// <summary>
        /// Resolves slot ids to classifiers and builds a temporary device from a parameter file
        /// loaded from disk.
        /// </summary>
        [Import]
        public IDeviceManager DeviceManager { get; set; }

        /// <summary>
        /// Wrapped in Lazy, so the merge manager is resolved only when parameters are first merged
        /// into an offline project drive.
        /// </summary>
        [Import]
        public Lazy<IDeviceMergeManager> MergeManager { get; set; }

        /// <summary>
        /// The drive that we currently have selected for use.
        /// </summary>
        private IDrive SelectedDrive { get; set; }

        /// <summary>
        /// <see cref="DelegateCommand"/> shortcut for when the user wants to load the parameters in from the selected file.
        /// </summary>
        public ICommand LoadFileCommand
        {
            // Enabled only for a parameter file for a supported device. ViewFileCommand uses the
            // same predicate.
            get { return _loadFileCommand ?? (_loadFileCommand = new DelegateCommand(OnLoadFile, OnCanLoadOrViewFile)); }
        }

        /// <summary>
        /// <see cref="DelegateCommand"/> shortcut for when the user wants to view the file in the parameter file editor.
        /// </summary>
        public ICommand ViewFileCommand
        {
            get { return _viewFileCommand ?? (_viewFileCommand = new DelegateCommand(OnViewFile, OnCanLoadOrViewFile)); }
        }

        /// <summary>
        /// <see cref="DelegateCommand"/> shortcut for when the user wants to save the parameters.
        /// </summary>
        public ICommand SaveParametersCommand
        {
            // Created without a can-execute predicate, so its enabled state does not follow the
            // card or file selection.
            get { return _saveParametersCommand ?? (_saveParametersCommand = new DelegateCommand(OnSaveParameters)); }
        }

        /// <summary>
        /// <see cref="DelegateCommand"/> shortcut for when the user wants to delete a file on the card.
        /// </summary>
        public ICommand DeleteFileCommand
        {
            // Enabled whenever any file is selected, whatever its type.
            get { return _deleteFileCommand ?? (_deleteFileCommand = new DelegateCommand(OnDeleteFile, OnCanDeleteFile)); }
        }

        /// <summary>
        /// <see cref="DelegateCommand"/> shortcut for when the user wants to prepare the card.
        /// </summary>
        public ICommand PrepareCommand
        {
            get { return _prepareCommand ?? (_prepareCommand = new DelegateCommand(OnPrepare, OnCanPrepare)); }
        }

        /// <summary>
        /// <see cref="DelegateCommand"/> shortcut for when the user wants to refresh the file list.
        /// </summary>
        public ICommand RefreshFileListCommand
        {
            // Enabled only while the selected card reports IsValid.
            get { return _refreshFileListCommand ?? (_refreshFileListCommand = new DelegateCommand(OnRefreshFileList, OnIsValidCard)); }
        }

        /// <summary>
        /// <see cref="DelegateCommand"/> shortcut for when the user wants to refresh the card list
        /// </summary>
        public ICommand RefreshCardListCommand
        {
            // Has no predicate. Each run rebuilds the card list and reselects the first card
            // found.
            get { return _refreshCardListCommand ?? (_refreshCardListCommand = new DelegateCommand(RefreshAvailableCards)); }
        }

        /// <summary>
        /// Gets the drives in the project.
        /// </summary>
        public ObservableCollection<IDrive> ProjectDrives { get; private set; }

        /// <summary>
        /// Get the current project.
        /// </summary>
        public IProject CurrentProject { get; private set; }

        /// <summary>
        /// Gets the available cards.
        /// </summary>
        public ObservableCollection<IMediaCard> AvailableCards { get; private set; }

        /// <summary>
        /// Get or set the currently selected card.
        /// </summary>
        public IMediaCard SelectedCard
        {
            get { return _selectedCard; }
            set
            {
                // The equality check avoids reselecting the first file and re-raising
                // notifications when the same card is assigned again.
                if (!Equals(value, _selectedCard))
                {
                    _selectedCard = value;

                    // Runs before the notifications, so the SelectedFile change and its derived
                    // properties are raised before the card-dependent ones.
                    RefreshCardProperties();
                    RaisePropertyChanged("SelectedCard");
                    RaisePropertyChanged("IsCardValid");
                    RaisePropertyChanged("IsCardPresent");
                    RaisePropertyChanged("CardNeedsPreparing");
                }
            }
        }

        /// <summary>
        /// Returns true if the card is valid
        /// </summary>
        public bool IsCardValid
        {
            get { return SelectedCard != null && SelectedCard.IsValid; }
        }

        /// <summary>
        /// Returns true if a card is present
        /// </summary>
        public bool IsCardPresent
        {
            // A null card counts as not present, not valid and not needing preparation in all
            // three state properties.
            get { return SelectedCard != null && SelectedCard.State != MediaCardState.Absent; }
        }

        /// <summary>
        /// Returns true if the card needs preparing
        /// </summary>
        public bool CardNeedsPreparing
        {
            get { return SelectedCard != null && SelectedCard.State == MediaCardState.NeedsPreparing; }
        }

        /// <summary>
        /// Gets or sets the selected file on the card.
        /// </summary>
        public IMediaCardFileInfo SelectedFile
        {
            get { return _selectedFile; }
            set
            {
                // All four derived text properties are computed from SelectedFile on each read, so
                // each is notified whenever the file changes.
                if (!Equals(value, _selectedFile))
                {
                    _selectedFile = value;
                    RaisePropertyChanged("SelectedFile");
                    RaisePropertyChanged("SelectedFileType");
                    RaisePropertyChanged("SelectedFileDriveType");
                    RaisePropertyChanged("SelectedFileDriveModel");
                    RaisePropertyChanged("SelectedFileDriveOptions");
                }
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public MediaCardManagerViewModel()
        {
            // Both collections are created once and afterwards only cleared and refilled, so views
            // bound to them keep the same instances.
            AvailableCards = new ObservableCollection<IMediaCard>();
            ProjectDrives = new ObservableCollection<IDrive>();
        }

        /// <summary>
        /// Initialise, setting the drive that we are associated to.
        /// </summary>
        public override void Initialise()
        {
            base.Initialise();

            // This is null when the associated object is not a drive. RefreshProjectDevices fills
            // it with the first project drive only while it is still null.
            SelectedDrive = AssociatedObject as IDrive;
        }

        public override void OnViewActivated()
        {
            base.OnViewActivated();
            // Cards inserted or removed while the view is active refresh the card list.
            MediaCardManager.StartMonitor();
        }

        public override void OnViewDeactivated()
        {
            // The monitor runs only while the view is active.
            MediaCardManager.StopMonitor();
            base.OnViewDeactivated();
        }

        /// <summary>
        /// Detaches all four handlers attached in OnImportsSatisfied, so a closed view stops
        /// reacting to project and card events.
        /// </summary>
        public override void OnViewClosed()
        {
            if (CurrentProject != null)
            {
                CurrentProject.DeviceAdded -= CurrentProjectOnDeviceAdded;
                CurrentProject.DeviceDeleted -= CurrentProjectOnDeviceDeleted;
                CurrentProject.DeviceReloaded -= CurrentProjectOnDeviceReloaded;
            }
            MediaCardManager.MediaCardsChanged -= OnCardsChanged;
            base.OnViewClosed();
        }

        /// <summary>
        /// Reports the view as open for any associated object and any arguments.
        /// </summary>
        public override bool IsOpenFor(object associated, IDictionary<string, object> arguments)
        {
            return true;
        }

        /// <summary>
        /// Get a string representing the selected file type.
        /// </summary>
        public string SelectedFileType
        {
            get
            {
                if (SelectedFile == null) return SR.NoFileSelected;
                switch (SelectedFile.Type)
                {
                    case FileType.Parameter:
                        // Both resource strings are format strings, and their placeholder receives
                        // modeText.
                        string paramText = SelectedFile.ParameterFileHeader.FileType == RawParameterFileType.Macro
                                ? SR.FileTypeMacroWithMode
                                : SR.FileTypeParameterWithMode;
                        string modeText;
                        // Drive modes 1 to 4 each pick one resource string, and any other value
                        // shows as "?". Example: a macro header with DriveMode 3 gives
                        // FileTypeMacroWithMode formatted with FileSubTypeRfcS.
                        switch (SelectedFile.ParameterFileHeader.DriveMode)
                        {
                            case 1:
                                modeText = SR.FileSubTypeOpenLoop;
                                break;
                            case 2:
                                modeText = SR.FileSubTypeRfcA;
                                break;
                            case 3:
                                modeText = SR.FileSubTypeRfcS;
                                break;
                            case 4:
                                modeText = SR.FileSubTypeRegen;
                                break;
                            default:
                                modeText = "?";
                                break;
                        }
                        return string.Format(paramText, modeText);
                    case FileType.OnboardApplication:
                        return SR.FileTypeOnboardApp;
                    case FileType.OptionModuleApplication:
                        return SR.FileTypeOptionApp;
                    case FileType.ScopeTrigger:
                        return SR.FileTypeScope;
                }
                // Reached for any file type not named in the switch.
                return SR.FileTypeUnknown;
            }
        }

        /// <summary>
        /// Return the device type of the selected file.
        /// </summary>
        public string SelectedFileDriveType
        {
            get
            {
                // Falls back to the Unknown resource when no file is selected or the file yields
                // no classifier.
                var classifier = SelectedFile != null ? SelectedFile.GetClassifier() : null;
                if (classifier == null) return SR.Unknown;
                return classifier.DeviceName;
            }
        }

        /// <summary>
        /// Returns null for no file or a non-parameter file; otherwise it returns voltage and rated
        /// current from the model in the file's device configuration.
        /// </summary>
        public string SelectedFileDriveModel
        {
            get
            {
                if (SelectedFile == null || SelectedFile.Type != FileType.Parameter)
                    return null;

                var config = SelectedFile.DeviceConfiguration;
                var model = config.Model;
                if (config.Model != null)
                {
                    PValue amps;
                    // Uses the HD rated current, falling back to the ND rating when the HD text
                    // fails to parse or parses to zero. Both are parsed with the invariant
                    // culture, and the result has the form "{voltage}V, {amps}A".
                    if (!PValue.TryParse(model.HDDriveRatedCurrentA, NumberStyles.Number, CultureInfo.InvariantCulture, out amps) || amps == decimal.Zero)
                        PValue.TryParse(model.NDDriveRatedCurrentA, NumberStyles.Number, CultureInfo.InvariantCulture, out amps);
                    return string.Format("{0}V, {1}A", model.Voltage, amps);
                }
                return SR.Unknown;
            }
        }

        /// <summary>
        /// Return the option modules recorded in the selected file.
        /// </summary>
        public string SelectedFileDriveOptions
        {
            get
            {
                // Returns null for no file or a non-parameter file, as SelectedFileDriveModel
                // does.
                if (SelectedFile == null || SelectedFile.Type != FileType.Parameter)
                    return null;

                var header = SelectedFile.ParameterFileHeader;
                var slots = new List<string>();
                // Slots whose id is 0 are skipped; the rest are listed as slot number and
                // DecodeSlotId text, joined by ", ". Example: with only Slot2Id and Slot4Id set,
                // the result is "2: A, 4: B", where A and B are the decoded names. With all four
                // ids 0, the result is an empty string.
                if (header.Slot1Id != 0) slots.Add("1: " + DecodeSlotId(header.Slot1Id));
                if (header.Slot2Id != 0) slots.Add("2: " + DecodeSlotId(header.Slot2Id));
                if (header.Slot3Id != 0) slots.Add("3: " + DecodeSlotId(header.Slot3Id));
                if (header.Slot4Id != 0) slots.Add("4: " + DecodeSlotId(header.Slot4Id));
                string result = "";
                for (int i = 0; i < slots.Count; i++)
                {
                    result += slots[i];
                    if (i != slots.Count - 1)
                        result += ", ";
                }
                return result;
            }
        }

        /// <summary>
        /// Same test as IsCardValid, used as the can-execute predicate of RefreshFileListCommand.
        /// </summary>
        private bool OnIsValidCard()
        {
            return SelectedCard != null && SelectedCard.IsValid;
        }

        /// <summary>
        /// Returns true if we can load the drive parameters either from the selected file
        /// </summary>
        /// <returns></returns>
        private bool OnCanLoadOrViewFile()
        {
            // With no file selected, neither load nor view is possible.
            if (SelectedFile == null) return false;

            return SelectedFile.IsParameterFile && SelectedFile.IsForSupportedDevice;
        }

        /// <summary>
        /// Called when the 'load from file' command is executed.
        /// </summary>
        private void OnLoadFile()
        {
            // The dialog receives the card, file, project drives and current drive. Its three
            // result flags are checked in this order, so only the first one that is set is acted
            // on.
            LoadParameterFileDialog dlg = new LoadParameterFileDialog()
            {
                Owner = Application.Current.MainWindow,
                MediaCard = SelectedCard,
                File = SelectedFile,
                ProjectDrives = this.ProjectDrives,
                SelectedDrive = this.SelectedDrive
            };
            if (dlg.ShowDialog() == true)
            {
                if (dlg.CreateNewDrive)
                {
                    // Each branch reads the file from the card afresh through
                    // GetSelectedParameterFile, which shows its own warning when the read fails.
                    var pf = GetSelectedParameterFile();
                    if (pf != null) CreateDrive(pf);
                }
                else if (dlg.SaveToParameterFile)
                {
                    // The dialog's drive becomes the remembered selection. The directory test
                    // below also uses it.
                    SelectedDrive = dlg.SelectedDrive;
                    // Asks before overwriting an existing file on disk, and any answer other than
                    // Yes abandons the save.
                    if (dlg.ParameterFileDirectory != null && File.Exists(dlg.ParameterFilePath))
                    {
                        if (MessageDialog.YesNo(string.Format(SR.OverwriteFileConfirm, dlg.ParameterFileName), SR.MediaCardManagerViewTitle, MessageBoxResult.Yes) != MessageBoxResult.Yes)
                        {
                            return;
                        }
                    }
                    var pf = GetSelectedParameterFile();
                    // When pf is null, a warning has already been shown, and the method goes on to
                    // the refresh check.
                    if (pf != null && pf.SaveAs(dlg.ParameterFilePath) != ParameterFileStatus.Success)
                    {
                        MessageDialog.Warning(SR.FailedToSaveParameterFile, SR.EraseTitle);
                        return;
                    }
                    // The dialog's file store is refreshed only when the saved path contains the
                    // drive's directory name, compared case-insensitively.
                    if (dlg.ParameterFilePath.IndexOf(SelectedDrive.DirectoryName, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        dlg.FileStore.Refresh();
                    }
                }
                else if (dlg.LoadIntoDrive)
                {
                    SelectedDrive = dlg.SelectedDrive;
                    var pf = GetSelectedParameterFile();
                    if (pf != null)
                    {
                        // An online drive receives the file through the shell transfer command; an
                        // offline project drive has it merged in memory, with or without
                        // configuration.
                        if (SelectedDrive.IsOnline)
                        {
                            LoadParsIntoOnlineDrive(pf, SelectedDrive);
                        }
                        else
                        {
                            LoadParsIntoProjectDrive(pf, SelectedDrive, dlg.UpdateConfiguration);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called when the 'view file contents' command is executed.
        /// </summary>
        private void OnViewFile()
        {
            // Copies the card file to a temporary file and opens it in the parameter file editor,
            // marked read-only and temporary and shown under the card file's name.
            var pf = GetSelectedParameterFile();
            if (pf == null) return;
            var path = Path.Combine(Path.GetTempPath(), Path.GetTempFileName());
            if (pf.SaveAs(path) == ParameterFileStatus.Success)
            {
                // The header's raw file type decides whether the editor gets a macro or a normal
                // parameter file.
                var fileType = SelectedFile.ParameterFileHeader.FileType == RawParameterFileType.Macro
                    ? KnownFileTypes.MacroParameter
                    : KnownFileTypes.Parameter;
                var file = new FileObject(SelectedDrive, path, fileType)
                {
                    IsReadOnly = true,
                    IsTemporary = true,
                    DisplayName = SelectedFile.Name
                };
                // If the editor command is not registered, nothing opens and no message is shown.
                var cmd = IoC.GetInstance<ICommandManager>().GetCommandByName(OpenParFileEditorCommandName);
                if (cmd != null) cmd.Execute(new CommandContext(this, file));
            }
            else
            {
                MessageDialog.Warning(SR.FailedToOpenFile, SR.ErrorTitle);
            }
        }

        /// <summary>
        /// Called when the 'save parameters' command is executed.
        /// </summary>
        private void OnSaveParameters()
        {
            // Builds a raw parameter file from one of two sources and writes it to the card under
            // the chosen file number. The sources are the current drive (the project copy if
            // offline, an upload if online) or a parameter file on disk. The file is then adjusted
            // for bootable mode and stripped slots before writing.
            SaveParameterFileDialog dlg = new SaveParameterFileDialog()
            {
                Owner = Application.Current.MainWindow,
                ProjectDrives = ProjectDrives,
                SelectedDrive = this.SelectedDrive,
                MediaCard = SelectedCard
            };
            if (dlg.ShowDialog() == true)
            {
                // remember this for later
                SelectedDrive = dlg.SelectedDrive;

                // The wait cursor covers the upload, the raw file build and the card write.
                using (new WaitCursor())
                {
                    RawParameterFile rpf = null;
                    int fileNumber = dlg.FileNumber;
                    bool macroFile = dlg.GenerateFileType == GeneratedFileTypes.MacroFile;
                    // The bootable flag is applied only when writing file number 1. For any other
                    // number, the bootable clone choice writes an ordinary parameter file.
                    bool bootableFile = dlg.GenerateFileType == GeneratedFileTypes.BootableCloneFile && fileNumber == 1;
                    // Stays null when no raw file gets built, which also skips the slot removal
                    // step.
                    List<int> slotNumbersToRemove = null;
                    if (dlg.UseCurrentDrive)
                    {
                        if (SelectedDrive.IsOnline == false)
                        {
                            // Ensures the project drive is up to date with parameters and configuration if editing offline
                            SelectedDrive.SaveToValueProvider(false);

                            // If the value provider is not an IParameterFile, rpf stays null and
                            // the write below reports a save failure.
                            if ((SelectedDrive.ValueProvider as IParameterFile) != null)
                            {
                                var pf = SelectedDrive.ValueProvider as IParameterFile;
                                slotNumbersToRemove = GetSlotsToRemoveFromRpf(pf);
                                rpf = RawParameterFile.CreateFromParameterFileWithOptions(pf,
                                    macroFile ? RawParameterFileType.Macro : RawParameterFileType.Parameter,
                                    SelectedDrive, DefaultParameterFilter);
                            }
                        }
                        else
                        {
                            // The upload goes through the shell transfer command; see
                            // UploadFromDrive for when it returns null.
                            var pf = UploadFromDrive();
                            if (pf != null)
                            {
                                slotNumbersToRemove = GetSlotsToRemoveFromRpf(pf);
                                rpf = RawParameterFile.CreateFromParameterFileWithOptions(pf,
                                    macroFile ? RawParameterFileType.Macro : RawParameterFileType.Parameter,
                                    SelectedDrive, DefaultParameterFilter);
                            }
                            else
                            {
                                MessageDialog.Warning( SR.FailedToUploadParamsFromDrive, SR.ErrorTitle);
                            }
                        }
                    }
                    else if (dlg.UseParameterFile)
                    {
                        var pf = new ParameterFile();
                        // A file that fails to load ends the save with a warning before anything
                        // is written to the card.
                        if (pf.Load(dlg.ParameterFile) != ParameterFileStatus.Success)
                        {
                            MessageDialog.Warning( SR.ErrorNotValidParameterFile, SR.ErrorTitle);
                            return;
                        }

                        // Files with no classifier, no product or a negative product value are
                        // rejected before a device is built from them.
                        if (pf.Classifier == null || pf.Classifier.Product == null || pf.Classifier.Product.Value < 0)
                        {
                            MessageDialog.Error( SR.ErrorNotValidParameterFile, SR.ErrorTitle);
                            return;
                        }
                        slotNumbersToRemove = GetSlotsToRemoveFromRpf(pf);

                        // A basic device is built from the file's configuration only to serve the
                        // raw file creation, and it is disposed right after.
                        IDevice tmpDrive = DeviceManager.CreateBasicDevice((IDeviceConfiguration)pf);

                        rpf = RawParameterFile.CreateFromParameterFileWithOptions(pf,
                            macroFile ? RawParameterFileType.Macro : RawParameterFileType.Parameter,
                            tmpDrive, DefaultParameterFilter);

                        tmpDrive.Dispose();
                    }
                    // make any mods needed for bootable file, like setting the flag bits and removing comms slot
                    if (rpf != null && bootableFile)
                    {
                        rpf.Bootable = true;
                    }
                    if (rpf != null && slotNumbersToRemove != null)
                    {
                        // The slot numbers were collected from the source file before the raw file
                        // was built, and each one is removed from the raw file's slots.
                        foreach (var slotNumber in slotNumbersToRemove)
                        {
                            rpf.Slots.Remove(slotNumber);
                        }
                    }

                    // This also covers every earlier path that left rpf null, such as an upload
                    // that returned nothing.
                    if (rpf == null || !SelectedCard.WriteParameterFile(fileNumber, rpf))
                    {
                        MessageDialog.Warning( SR.FailedToSaveParameterFile, SR.ErrorTitle);
                        return;
                    }

                    // Re-reads the card's files so the new file is listed, then selects it by
                    // number. If no file with that number is found, the previous selection stays.
                    SelectedCard.RefreshFiles();

                    var pf1 = SelectedCard.Files.FirstOrDefault(c => c.FileNumber == dlg.FileNumber);
                    if (pf1 != null) SelectedFile = pf1;
                }
            }
        }

        /// <summary>
        /// <see langword="true"/> if the <see cref="SelectedFile"/> can be deleted; <see langword="false"/> otherwise.
        /// </summary>
        /// <returns></returns>
        private bool OnCanDeleteFile()
        {
            return SelectedFile != null;
        }

        /// <summary>
        /// Called when the 'delete file' command is executed.
        /// </summary>
        private void OnDeleteFile()
        {
            // Holding Shift skips the confirmation prompt.
            if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift
                || MessageDialog.YesNo(SR.ConfirmFileDelete + " " + SelectedFile.Name) == MessageBoxResult.Yes)
            {
                // The position is taken before deleting so the selection can stay in place. Once
                // the list has shrunk by one, deleting index 1 of three files selects the new
                // index 1, and deleting index 2 selects the last, index 1.
                int index = SelectedCard.Files.IndexOf(SelectedFile);
                if (!SelectedCard.DeleteFile(SelectedFile))
                {
                    MessageDialog.Error( SR.ErrorDeleteFailed, SR.ErrorTitle);
                    return;
                }
                int lastIndex = SelectedCard.Files.Count - 1;
                if (index <= lastIndex)
                {
                    SelectedFile = SelectedCard.Files[index];
                }
                else if (lastIndex >= 0)
                {
                    SelectedFile = SelectedCard.Files[lastIndex];
                }
            }
        }

        /// <summary>
        /// <see langword="true"/> if the <see cref="SelectedCard"/> needs preparing and can be prepared; <see langword="false"/> otherwise.
        /// </summary>
        /// <returns></returns>
        private bool OnCanPrepare()
        {
            // NotBlank cards keep the command enabled, so OnPrepare can show an error for them
            // instead of the button being disabled.
            return SelectedCard != null &&
                   (SelectedCard.State == MediaCardState.Blank ||
                    SelectedCard.State == MediaCardState.NeedsPreparing ||
                    SelectedCard.State == MediaCardState.NotBlank);
        }

        /// <summary>
        /// Called when the 'prepare' command is executed.
        /// </summary>
        private void OnPrepare()
        {
            // A NotBlank card is refused with an error and is not touched.
            if (SelectedCard.State == MediaCardState.NotBlank)
            {
                MessageDialog.Error( SR.ErrorCannotPrepareAsNotFAT32, SR.ErrorTitle);
                return;
            }

            // Only a Blank card asks for erase confirmation, with No as the default. A card that
            // NeedsPreparing is prepared without asking.
            if (SelectedCard.State == MediaCardState.Blank && MessageDialog.Show( SR.ConfirmMCDFErase, SR.EraseTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No) != MessageBoxResult.Yes)
            {
                return;
            }

            // The card is formatted and its folders are created. Each listed result has its own
            // message, and any other result shows the generic failure warning.
            switch (SelectedCard.Prepare(PrepareFlags.Format | PrepareFlags.CreateFolders))
            {
                case MediaCardPrepareResult.Ok:
                    MessageDialog.Info( SR.MediaCardPreparedOk, SR.MediaCardManagerViewTitle);
                    break;
                case MediaCardPrepareResult.MediaCardNotReady:
                    MessageDialog.Warning( SR.MediaCardNotReady, SR.MediaCardManagerViewTitle);
                    break;
                case MediaCardPrepareResult.FailedPartialSet:
                    MessageDialog.Info( SR.MediaCardPartiallyPrepared, SR.MediaCardManagerViewTitle);
                    break;
                default:
                    MessageDialog.Warning( SR.MediaCardPrepareFailed, SR.MediaCardManagerViewTitle);
                    break;
            }

            // The card list is rebuilt after every outcome so the new state shows. This also
            // reselects the first card and its first file.
            RefreshAvailableCards();
        }

        /// <summary>
        /// Called when the 'refresh file list' command is executed.
        /// </summary>
        private void OnRefreshFileList()
        {
            // Refreshing the files does not change the SelectedCard reference, so the
            // notifications are raised by hand to make bindings re-read the card and its state.
            SelectedCard.RefreshFiles();
            RaisePropertyChanged("SelectedCard");
            RaisePropertyChanged("IsCardValid");
            RaisePropertyChanged("IsCardPresent");
            RaisePropertyChanged("CardNeedsPreparing");
        }

        /// <summary>
        /// Get the selected parameter file.
        /// </summary>
        /// <returns></returns>
        private IParameterFile GetSelectedParameterFile()
        {
            if (SelectedFile == null) return null;
            // Returns null, after a warning, when the card file cannot be read as a parameter
            // file.
            var pf = SelectedFile.ReadParameterFile(true);
            if (pf == null)
            {
                MessageDialog.Warning( SR.FailedToOpenFile, SR.ErrorTitle);
                return null;
            }
            return pf;
        }

        /// <summary>
        /// Lookup a classifier by its derivative and family ids.
        /// </summary>
        /// <param name="derivative"></param>
        /// <param name="family"></param>
        /// <returns></returns>
        private IClassifier GetClassifier(uint derivative, uint family)
        {
            // The ids arrive unsigned and are cast to int for the device manager.
            return DeviceManager.GetSupportedDevice((int) derivative, (int) family);
        }

        /// <summary>
        /// Decode a slot id to a readable string.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private string DecodeSlotId(uint id)
        {
            // The family id is the slot id rounded down to a multiple of 100. For example, id 304
            // looks up derivative 304 in family 300. When no classifier is found, the number
            // itself is shown.
            var classifier = GetClassifier(id, id - (id % 100));
            if (classifier == null) return id.ToString();
            return classifier.DeviceName;
        }

        /// <summary>
        /// Create a new drive with the specified parameter file.
        /// </summary>
        /// <param name="pf"></param>
        private void CreateDrive(IParameterFile pf)
        {
            // Does nothing without a current project.
            if (CurrentProject == null) return;
            using (new WaitCursor())
            {
                // The file is round-tripped through a temporary file so that family 500 slots can
                // be cleared and saved before the drive factory builds a drive from that same
                // path.
                var file = Path.Combine(Path.GetTempPath(), Path.GetTempFileName());
                if (pf.SaveAs(file) == ParameterFileStatus.Success)
                {
                    var opened = ParameterFile.LoadFile(file);
                    foreach (var communicationsSlotData in opened.Slots.Where(t => t.Classifier != null && t.Classifier.Family.Value == 500))
                    {
                        ((IModifiableParameterSet)communicationsSlotData).Clear();
                    }
                    opened.Save();
                    var factory = IoC.TryGetInstance<IDriveFactory>();
                    var drive = factory.CreateDrive(CurrentProject, file);
                    if (drive != null)
                    {
                        var helper = IoC.TryGetInstance<IDefaultCommsHelper>();
                        if (helper != null)
                        {
                            // When a default protocol exists for the drive's classifier, the drive
                            // gets the comms address that GetNextCommsAddress returns for that
                            // protocol. Otherwise its connection settings are left as the factory
                            // made them.
                            var protocol = helper.GetDefaultProtocol(drive.Classifier);
                            if (protocol != null)
                            {
                                var commsAddress = CurrentProject.GetNextCommsAddress((Protocol)protocol, 0);
                                drive.ConnectionSettings = new ConnectionSettings(commsAddress);
                            }
                        }
                        CurrentProject.AddDrive(drive);
                    }
                    // A failure to delete the temporary file is only logged as a warning; the
                    // drive already added stays in the project.
                    try
                    {
                        File.Delete(file);
                    }
                    catch (Exception exc)
                    {
                        Log.Warn(exc, "Failed to delete temporary file " + file);
                    }
                }
                else
                {
                    // A failed temporary save is only logged, and no drive is created.
                    Log.Error("Failed to save parameter file: " + file);
                }
            }
        }

        /// <summary>
        /// Refresh the available card list from the card manager.
        /// </summary>
        private void RefreshAvailableCards()
        {
            // Only hot-pluggable SD cards are listed, and their properties are retrieved during
            // the search.
            AvailableCards.Clear();
            foreach (var card in MediaCardManager.GetMediaCards(MediaCardLocations.HotPluggable, MediaCardType.SdCard, MediaCardSearchFlags.RetrieveCardProperties))
            {
                AvailableCards.Add(card);
            }
            // The first card is selected whenever any card is found. If none is found,
            // SelectedCard keeps its previous value.
            if (AvailableCards.Count >= 1)
                SelectedCard = AvailableCards[0];
        }

        /// <summary>
        /// Selects the first file on the selected card.
        /// </summary>
        private void RefreshCardProperties()
        {
            // Clears SelectedFile when the card is null or has no files.
            if (_selectedCard != null && _selectedCard.Files.Count > 0)
            {
                SelectedFile = _selectedCard.Files[0];
            }
            else
            {
                SelectedFile = null;
            }
        }

        /// <summary>
        /// Get the slot numbers of the ethernet and communications slots, which are
        /// removed from raw parameter files written to the card.
        /// </summary>
        private List<int> GetSlotsToRemoveFromRpf(IParameterFile pf)
        {
            // Slots with no classifier are kept. Slots whose classifier matches either listed
            // product id, or has family 500, are returned by slot number.
            List<int> list = new List<int>();
            foreach (var slotData in pf.Slots)
            {
                IClassifier slotClassifier = slotData.Classifier;
                if (slotClassifier != null)
                {
                    if (Products.IsOneOf(slotClassifier, 65840) || 
                        Products.IsOneOf(slotClassifier, 65844) ||
                        slotClassifier.Family.Value == 500) // Comms Module
                    {
                        list.Add(slotData.SlotNumber);
                    }
                }
            }
            return list;
        }

        public void OnImportsSatisfied()
        {
            // MEF calls this once all imports are set. CurrentProject is dereferenced without a
            // check, so a current project must exist when the view is composed.
            CurrentProject = ProjectManager.CurrentProject;
            CurrentProject.DeviceAdded += CurrentProjectOnDeviceAdded;
            CurrentProject.DeviceDeleted += CurrentProjectOnDeviceDeleted;
            CurrentProject.DeviceReloaded += CurrentProjectOnDeviceReloaded;
            // This handler is detached in OnViewClosed.
            MediaCardManager.MediaCardsChanged += OnCardsChanged;
            // Initial fill of both lists. Later changes arrive through the handlers attached just
            // above.
            RefreshAvailableCards();
            RefreshProjectDevices();
        }

        private void CurrentProjectOnDeviceAdded(object sender, DeviceAddedEventArgs deviceAddedEventArgs)
        {
            // Only drives are tracked, and other device kinds are ignored.
            var drive = deviceAddedEventArgs.NewDevice as IDrive;
            if (drive != null)
            {
                ProjectDrives.Add(drive);
            }
        }

        private void CurrentProjectOnDeviceDeleted(object sender, DeviceDeletedEventArgs deviceDeletedEventArgs)
        {
            var drive = deviceDeletedEventArgs.OldDevice as IDrive;
            if (drive != null)
            {
                ProjectDrives.Remove(drive);
            }
        }

        private void CurrentProjectOnDeviceReloaded(object sender, DeviceReloadedEventArgs e)
        {
            var drive = e.NewDevice as IDrive;
            if (drive != null)
            {
                try
                {
                    // Replacing by index keeps the reloaded drive at its old position in the list.
                    // If the old drive is not listed, only a warning is logged.
                    var index = ProjectDrives.IndexOf(e.OldDevice as IDrive);
                    if (index >= 0)
                    {
                        Log.Debug(string.Format("Reloading drive {0} at index {1}.", drive.DisplayNameWithAddress, index));
                        ProjectDrives[index] = drive;
                    }
                    else
                    {
                        Log.Warn("Failed to reload drive " + drive.DisplayNameWithAddress + " because there is no matching project drive.");
                    }
                }
                catch (Exception exc)
                {
                    Log.Error(exc, "Failed to reload drive " + drive.DisplayNameWithAddress + ".");
                }
            }
        }

        private void OnCardsChanged(object sender, MediaCardsChangedEventArgs e)
        {
            RefreshAvailableCards();
        }

        private void RefreshProjectDevices()
        {
            // Rebuilds the drive list from the project's current devices, keeping only those that
            // are IDrive.
            ProjectDrives.Clear();
            foreach (var device in CurrentProject.Devices)
            {
                if (device is IDrive)
                {
                    ProjectDrives.Add((IDrive)device);
                }
            }
            // Keeps an existing drive selection and picks the first project drive only when none
            // is set.
            if (SelectedDrive == null && ProjectDrives.Count > 0)
            {
                SelectedDrive = ProjectDrives[0];
            }
        }

        private void LoadParsIntoProjectDrive(IParameterFile pFile, IDrive drv, bool updateConfig)
        {
            Log.Info("Loading parameters into project (offline) drive '{0}'. File type={1}",
                drv.DisplayNameWithAddress, pFile.FileType);
            using (new WaitCursor())
            {
                // A full file that carries a region first resets the drive's system defaults for
                // that region, with backup, and saves them into the value provider before the
                // merge.
                if (pFile.FileType == ParameterFileType.Full && pFile.Region != null)
                {
                    Log.Info("Defaulting drive to region {0}", pFile.Region.Value);
                    drv.Default(pFile.Region, DefaultScope.System, DefaultOptions.BackUp);
                    drv.SaveToValueProvider(false);
                }

                // We don't want the comms module data to be loaded on offline drives.
                foreach (var communicationsSlotData in pFile.Slots.Where(t => t.Classifier != null && t.Classifier.Family.Value == 500))
                {
                    ((IModifiableParameterSet)communicationsSlotData).Clear();
                }

                MergeResults result;
                // With updateConfig, the file is merged with MergeOptions.All into the drive's
                // current parameter file. Without it, the file is forced to macro type and merged
                // into the drive with MergeOptions.Psm.
                if (updateConfig)
                {
                    var oldValueProvider = drv.ValueProvider as IParameterFile;
                    // Without a parameter-file value provider, the method returns before merging
                    // and shows no message.
                    if (oldValueProvider == null) return;

                    Log.Info("Updating configuration to match.");
                    drv.DetachValueProviders(false);
                    result = MergeManager.Value.Merge(MergeOptions.All, oldValueProvider, pFile, MergeDeviceTypeRestriction.DriveOnly);
                    drv.OpenValueProvider(oldValueProvider); // restore old value provider so that undo and live monitoring work
                }
                else
                {
                    Log.Info("Loading parameter values only (macro file mode).");
                    // This changes the file object passed in, which OnLoadFile has just read fresh
                    // from the card.
                    pFile.FileType = ParameterFileType.Macro;
                    result = MergeManager.Value.Merge(MergeOptions.Psm, drv, pFile, MergeDeviceTypeRestriction.DriveOnly);
                }

                string failureMessage = null;
                // Results other than the two listed failures show no message.
                switch (result)
                {
                    case FenveZa.Parameters.MergeResults.IncompatibleParameterFile:
                        failureMessage = SR.ErrorParFileIncompatibleWithDrive;
                        break;
                    case FenveZa.Parameters.MergeResults.Failed:
                        failureMessage = SR.ErrorFailedToLoadParFileValues;
                        break;
                    case FenveZa.Parameters.MergeResults.Success:
                        break;//Success!
                }

                if (failureMessage != null)
                {
                    MessageDialog.Error(failureMessage, SR.ErrorTitle);
                }
            }
        }

        /// <summary>
        /// Load the parameters into an online drive
        /// </summary>
        /// <param name="pf"></param>
        /// <param name="selectedDrive"></param>
        private void LoadParsIntoOnlineDrive(IParameterFile pf, IDrive selectedDrive)
        {
            // Works on the SelectedDrive property, which OnLoadFile has just set to the drive it
            // passes in. Nothing happens unless that drive is online.
            if (SelectedDrive == null || !SelectedDrive.IsOnline) return;
            // The drive and file are handed to the transfer command as a key-value pair context.
            // If the command is not registered, nothing happens.
            var command = IoC.GetInstance<ICommandManager>().GetCommandByName(TransferFileToPhysicalDriveCommandName);
            if (command != null)
            {
                var context = new KeyValuePair<IDrive, IParameterFile>(SelectedDrive, pf);
                var cmdContext = command.CreateExecutionContext(this, context);
                command.Execute(cmdContext);
            }
        }

        /// <summary>
        /// Get the parameters from the drive.
        /// </summary>
        /// <returns></returns>
        private IParameterFile UploadFromDrive()
        {
            // Returns null for a missing or offline drive or an unregistered command. Otherwise
            // the transfer command fills a new, empty parameter file, and that same object is
            // returned after Execute.
            if (SelectedDrive == null || !SelectedDrive.IsOnline) return null;
            var command = IoC.GetInstance<ICommandManager>().GetCommandByName(TransferPhysicalDriveToFileCommandName);
            if (command != null)
            {
                ParameterFile pf = new ParameterFile();
                var context = new KeyValuePair<IDevice, IParameterFile>(SelectedDrive, pf);
                var cmdContext = command.CreateExecutionContext(this, context);
                // The SilentExecution tag is set on the execution context before the command runs.
                cmdContext.Context = "SilentExecution";
                command.Execute(cmdContext);
                return pf;
            }

            return null;
        }
    }
}
