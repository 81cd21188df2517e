using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Core;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Files;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices.Parameters;
using FenveZa.Services.Files;
using FenveZa.Services.Files.Filestore;
using FenveZa.Services.Print;
using FenveZa.Services.UI.Views;
using FenveZa.Services.UI.Workspace;
using FenveZa.Slots;
using FenveZa.Virgo.Common.DriveControls.Enums;
using FenveZa.Virgo.Common.DriveControls.ViewModels;
using FenveZa.Virgo.ProjectActivity.Drives.Management;
using FenveZa.Virgo.UI.Views.ParameterFileEditor.Dialogs;
using FenveZa.Virgo.UI.Views.ParameterFileEditor.Properties;
using FenveZa.Virgo.UI.Views.ParameterFileEditor.Views;
using Microsoft.Win32;
using NLog;

namespace FenveZa.Virgo.UI.Views.ParameterFileEditor.ViewModels
{
    [ExportDriveView("Virgo.UI.Views.Common.ParameterFileEditor")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ParFileEditorViewModel : DriveViewModelBase, ISelectionProvider
    {
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private const string LoadValuesCommandName = "Project.Drives.LoadFileValuesIntoProjectDrive";
        private const string DownloadFileCommandName = "TransferFileToPhysicalDriveCommand";

        private Dictionary<int, object> _optionViewCache = new Dictionary<int, object>();

        [Import(typeof(IPrintingManager))]
        private IPrintingManager _printingManager;

        [Import]
        private IPrintHeaderFactory _printHeaderFactory;

        [Import("Virgo.Activity.Project.WorkspaceManager", typeof(IWorkspaceManager))]
        private IWorkspaceManager _workspaceManager;

        [Import]
        private ICommandManager _commandManager;

        private ListingViewModel _viewModel;

        private ICommand _openParFileCmd;
        private ICommand _saveParFileCmd;
        private ICommand _saveParFileAsCmd;
        private ICommand _defaultValuesCmd;
        private ICommand _printCmd;
        private ICommand _printPreviewCmd;
        private ICommand _exportDataCommand;
        private ICommand _loadParameterValuesCommand;
        private ICommand _downloadFileCommand;
        private ICommand _addParameterToMacroFileCmd;
        private ICommand _removeParameterToMacroFileCmd;
        private ICommand _keyDownCmd;

        private IExtendedParameterFile _parFile;
        private FileSystemWatcher _fileSystemWatcher;
        private AsyncOperation _asyncOperation;

        /// <summary>
        /// Currently display content in the editor
        /// </summary>
        private object _currentContent;
        /// <summary>
        /// Notes content viewmodel
        /// </summary>
        private NotesEditorViewModel _notesContent;
        /// <summary>
        /// Navigation panel viewmodel for the saved config or custom list
        /// </summary>
        private ParFileNavigationViewModel _navigationViewModel;
        /// <summary>
        /// Viewmodel for drive properties panel
        /// </summary>
        private DrivePropertyViewModel _driveViewModel;
        /// <summary>
        /// Navigation panel used when editing a macro file
        /// </summary>
        private MacroNavigationViewModel _macroParameterViewModel;

        /// <summary>
        /// Current filter applied to the listing view model
        /// </summary>
        private IParameterFilter _currentParameterFilter;

        /// <summary>
        /// Parameter source currently shown by the listing view model
        /// </summary>
        private IParameters _currentParameters;

        /// <summary>
        /// Last write time of the file when it was last loaded or saved
        /// </summary>
        private DateTime _lastFileModified;

        /// <summary>
        /// Gets or sets the parameter file to show
        /// </summary>
        public IExtendedParameterFile ParFile
        {
            // Replacing the file resets every cached view that holds the old one: option views,
            // the listing, and the child panels that already exist. Panels not yet created pick up
            // the new file on first access.
            get => _parFile;
            set
            {
                _parFile = value;
                _currentParameters = value;
                _modified = false;

                // Clear cache
                _optionViewCache.Clear();

                if (_navigationViewModel != null)
                    _navigationViewModel.ParameterFile = _parFile;
                if (_notesContent != null)
                    _notesContent.ParameterFile = _parFile;
                if (_driveViewModel != null)
                    _driveViewModel.ParameterFile = _parFile;
                if (_macroParameterViewModel != null)
                    _macroParameterViewModel.ParameterFile = _parFile;

                // Reset parameter list view model for this new file
                _viewModel = null;

                // Specific setup of UI for custom list & macro files
                _isMacroFile = _parFile.FileType == ParameterFileType.ModifiedParameters;
                if (_isMacroFile)
                {
                    _isCustomList = CustomListHelpers.IsCustomList(_parFile);
                    if (_isCustomList)
                    {
                        // Custom lists are saved automatically
                        StatusInfoText = SR.AutoSaveText;
                    }
                }

                RaisePropertyChanged("ParFile");
                RaisePropertyChanged("IsMacroFile");
                // The listing is rebuilt lazily by this getter, so raising the notification makes
                // bound views create a listing for the new file.
                RaisePropertyChanged(() => ParameterListViewModel);
            }
        }

        /// <summary>
        /// Gets the content to show to object/panel to show
        /// </summary>
        public object Content
        {
            get => _currentContent;
            set
            {
                if (_currentContent != value)
                {
                    _currentContent = value;
                    RaisePropertyChanged("Content");
                }
            }
        }

        /// <summary>
        /// Gets the content to show to the notes panel
        /// </summary>
        public object NotesContent => _notesContent ?? (_notesContent = new NotesEditorViewModel(ParFile));

        /// <summary>
        /// Gets the view model of the list of parameters
        /// </summary>
        public object ParameterListViewModel
        {
            get
            {
                if (ParFile == null)
                    return null;

                if (_viewModel == null)
                {
                    // Built over _currentParameters, which may be a slot's parameter set picked in
                    // ShowMenu rather than the whole file.
                    _viewModel = new ListingViewModel(_currentParameters, ListingsContext.Standard, ParameterFilterPredicate)
                    {
                        TextFilterVisible = false,
                        AllowMultiSelect = true
                    };

                    if (_isCustomList)
                    {
                        // Hide Value
                        _viewModel.ShowValuesColumn = false;
                        _viewModel.IsCustom = true;
                    }

                    // Set up event handler to register selections
                    _viewModel.SelectionChanged += (sender, args) =>
                    {
                        if (_viewModel != null)
                        {
                            var items = _viewModel.SelectedItems;
                            CurrentSelections = items?.ToArray();
                        }
                    };

                    _viewModel.ContextMenuOpening += OnContextMenuOpening;
                }

                return _viewModel;
            }
        }

        /// <summary>
        /// Gets the content for the parameter navigation panel
        /// </summary>
        public object NavigationPanel
        {
            get
            {
                if (_navigationViewModel == null)
                    _navigationViewModel = new ParFileNavigationViewModel(this, ParFile);
                return _navigationViewModel;
            }
        }

        /// <summary>
        /// Gets the content for the macro parameter navigation panel
        /// </summary>
        public object MacroParameterPanel
        {
            get
            {
                if (ParFile == null || ParFile.FileType != ParameterFileType.ModifiedParameters)
                    return null;
                return _macroParameterViewModel ?? (_macroParameterViewModel = _isCustomList
                    ? new CustomListNavigationViewModel(this, ParFile)
                    : new MacroNavigationViewModel(this, ParFile));
            }
        }

        /// <summary>
        /// Private state to cache IsMacroFile
        /// </summary>
        private bool _isMacroFile;

        /// <summary>
        /// Gets a value indicating whether this instance is used to edit a macro or parameter file
        /// </summary>
        public bool IsMacroFile => _isMacroFile;

        /// <summary>
        /// Gets a value indicating whether this instance is used to edit a macro or custom list
        /// </summary>
        public bool IsNotCustomList => !_isCustomList;

        /// <summary>
        /// Gets a value indicating whether this instance is used to edit a macro or parameter file
        /// </summary>
        public bool SupportsDefaultValues => !_isCustomList;

        /// <summary>
        /// Gets file actions are allows
        /// </summary>
        public bool CanOpenFiles { get; set; }

        private bool _isCustomList;
        private bool _modified;
        private object _currentSelection;
        private string _statusInfoText;

        /// <summary>
        /// Gets or sets the info text to display in the status bar
        /// </summary>
        public string StatusInfoText
        {
            get => _statusInfoText;
            private set
            {
                if (_statusInfoText != value)
                {
                    _statusInfoText = value;
                    RaisePropertyChanged(() => StatusInfoText);
                    RaisePropertyChanged(() => HasInfoText);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the editor has info do display or not
        /// </summary>
        public bool HasInfoText => !string.IsNullOrEmpty(StatusInfoText);

        /// <summary>
        /// Gets the command to open an existing parameter/macro file, from the virgo resources, allowing user to select a new parameter/macro file
        /// </summary>
        public ICommand OpenParameterFileCmd => _openParFileCmd ?? (_openParFileCmd = new DelegateCommand(OnOpenParameterFile));

        /// <summary>
        /// Gets the command to save the current parameter/macro file, to its currently loaded file
        /// </summary>
        public ICommand SaveParameterFileCmd => _saveParFileCmd ?? (_saveParFileCmd = new DelegateCommand(OnSaveParameterFile, OnCanSaveParameterFile));

        /// <summary>
        /// Gets the command to save the current parameter/macro file, to a new parameter/macro file user selects
        /// </summary>
        public ICommand SaveParameterFileAsCmd => _saveParFileAsCmd ?? (_saveParFileAsCmd = new DelegateCommand(OnSaveParameterFileAs, OnCanSaveParameterFile));

        /// <summary>
        /// Gets the command to defaults all values
        /// </summary>
        public ICommand DefaultValuesCmd => _defaultValuesCmd ?? (_defaultValuesCmd = new DelegateCommand(OnDefaultAllValues, OnCanDefaultAllValues));

        /// <summary>
        /// Gets the command to Print parameter file
        /// </summary>
        public ICommand PrintCmd => _printCmd ?? (_printCmd = new DelegateCommand(OnPrint, OnCanPrint));

        /// <summary>
        /// Gets the command to Print preview parameter file
        /// </summary>
        public ICommand PrintPreviewCmd => _printPreviewCmd ?? (_printPreviewCmd = new DelegateCommand(OnPrintPreview, OnCanPrintPreview));

        /// <summary>
        /// Gets the command to Export PDF
        /// </summary>
        public ICommand ExportPDFDataCommand => _exportDataCommand ?? (_exportDataCommand = new DelegateCommand(OnExportPdfData));

        /// <summary>
        /// Gets the command to load parameter values in the current file
        /// </summary>
        public ICommand LoadParameterValuesCommand => _loadParameterValuesCommand ?? (_loadParameterValuesCommand = new DelegateCommand(OnLoadParameterValues, OnCanLoadParameterValues));

        /// <summary>
        /// Gets the command to transfer the file to the device
        /// </summary>
        public ICommand DownloadFileCommand => _downloadFileCommand ?? (_downloadFileCommand = new DelegateCommand(OnDownloadFile, OnCanDownloadFile));

        /// <summary>
        /// Gets the command to add the selected parameter from the macro file
        /// </summary>
        public ICommand AddParameterToMacroFileCmd => _addParameterToMacroFileCmd ?? (_addParameterToMacroFileCmd = new DelegateCommand(OnAddParameterToFile, OnCanAddParameterToFile));

        /// <summary>
        /// Gets the command to delete the selected parameter from the macro file
        /// </summary>
        public ICommand RemoveParameterFromMacroFileCmd => _removeParameterToMacroFileCmd ?? (_removeParameterToMacroFileCmd = new DelegateCommand(OnDeleteParameterFromMacroFile, OnCanDeleteParameterFromFile));

        private ICommand _deleteAllParametersCmd;
        public ICommand DeleteAllParametersCmd => _deleteAllParametersCmd ?? (_deleteAllParametersCmd = new DelegateCommand(OnDeleteAllParameters, OnCanAddOrRemoveParameters));

        /// <summary>
        /// Gets the command to raise the keydown
        /// </summary>
        public ICommand KeyDownCommand => _keyDownCmd ?? (_keyDownCmd = new DelegateCommand<KeyEventArgs>(OnKeyDown));

        /// <summary>
        /// Called to initialise the view and model
        /// </summary>
        public override void Initialise()
        {
            base.Initialise();
            // Must be created on the UI thread: watcher and device callbacks arrive on other
            // threads and post their UI work through this operation.
            _asyncOperation = AsyncOperationManager.CreateOperation(null);

            _fileSystemWatcher = new FileSystemWatcher();
            _fileSystemWatcher.Deleted += OnFileSystemWatcher_Deleted;
            _fileSystemWatcher.Renamed += OnFileSystemWatcher_Renamed;

            if (AssociatedObject is IDevice driveObject)
            {
                // subscribe to events on drive so we can watch for a rename
                driveObject.PropertyChanged += DeviceOnPropertyChanged;
            }

            CanOpenFiles = true;

            // See if a file argument has been passed in
            var file = GetArgument<IFileObject>(ParFileHelper.FileArgument);
            // A file object argument is tried first. A plain path string is the fallback and is
            // opened only if it exists. Either way, the user cannot open another file in this
            // editor.
            if (file != null)
            {
                // If it is a link file, then watch for deletion on remote location 
                if (InternalOpenFile(file.FilePath))
                {
                    // For a link, the watcher moves from the local path watched by
                    // InternalOpenFile to the link target, so deleting the remote copy closes the
                    // editor.
                    if (file is ILinkedFile linkFile)
                        WatchForFileDeletion(linkFile.LinkFileLocation);
                }

                // Disallow file opening - has been passed in
                CanOpenFiles = false;
            }
            else if (GetArgument<string>(ParFileHelper.FileArgument) != null)
            {
                var fileName = GetArgument<string>(ParFileHelper.FileArgument);
                if (File.Exists(fileName))
                    InternalOpenFile(fileName);

                // Disallow file opening - has been passed in
                CanOpenFiles = false;
            }

            // If we are editing a custom list
            if (_isCustomList)
            {
                var device = AssociatedObject as IDevice;
                if (device != null)
                {
                    foreach (var slot in device.Slots)
                    {
                        UpdateCustomListOption(slot);
                        slot.PropertyChanged += OnSlot_PropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Called to determine whether the specified associated object and arguments indicate that this view is the right one to show.
        /// </summary>
        public override bool IsOpenFor(object associated, IDictionary<string, object> arguments)
        {
            // Right drive?
            if (AssociatedObject != associated) return false;

            // Extended view info, check file path argument
            if (ViewInfo is IViewInfo2 viewInfo2)
            {
                var argPF = GetArgument<IFileObject>(ParFileHelper.FileArgument);
                if (argPF != null)
                {
                    var otherArgPF = GetArgument<IFileObject>(ParFileHelper.FileArgument, arguments);
                    if (otherArgPF != null)
                        return argPF.FilePath == otherArgPF.FilePath;
                }

                var pfArg = GetArgument<string>(ParFileHelper.FileArgument);
                if (pfArg != null)
                {
                    var otherPfArg = GetArgument<string>(ParFileHelper.FileArgument, arguments);
                    if (otherPfArg != null)
                        return string.Equals(pfArg, otherPfArg, StringComparison.InvariantCultureIgnoreCase);
                }
            }

            return false;
        }

        /// <summary>
        /// Handles the OnContextMenuOpening event to hide the ListingViewModel context menu
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Context Menu Event args</param>
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (sender is DataGrid grid)
                grid.ContextMenu.Visibility = Visibility.Collapsed;
        }

        private bool OnCanDownloadFile()
        {
            return AssociatedObject is IDevice;
        }

        private void OnDownloadFile()
        {
            // The file is saved first so the drive receives what is shown on screen. If saving
            // fails, nothing is sent to the drive.
            if (ParFile != null)
            {
                var status = ParFile.Save();
                if (status == ParameterFileStatus.Ok)
                {
                    UpdateLastSavedInfo();
                    _modified = false;

                    // Running the Download 
                    var commMgr = _commandManager.GetCommandByName(DownloadFileCommandName);
                    if (commMgr != null)
                    {
                        if (AssociatedObject is IDrive drive)
                        {
                            commMgr.Execute(commMgr.CreateExecutionContext(this, new KeyValuePair<IDrive, IParameterFile>(drive, ParFile)));
                        }
                    }
                }
                else
                {
                    MessageDialog.Error(SR.SaveBeforeDownloadFailedText, SR.SaveErrorCaption);
                }
            }
        }

        private bool OnCanLoadParameterValues()
        {
            // The current file must be open and the drive associated with it must be online
            return ParFile != null && AssociatedObject is IDevice
                ? (AssociatedObject as IDevice).OnlineState.Equals(OnlineState.Online)
                : false;
        }

        private void OnLoadParameterValues()
        {
            if (ParFile != null)
            {
                var status = ParFile.Save();
                if (status == ParameterFileStatus.Ok)
                {
                    UpdateLastSavedInfo();
                    _modified = false;

                    // Running the Load Values
                    var commMgr = _commandManager.GetCommandByName(LoadValuesCommandName);
                    if (commMgr != null)
                    {
                        if (AssociatedObject is IDrive drive)
                        {
                            commMgr.Execute(commMgr.CreateExecutionContext(this, new KeyValuePair<IDrive, IParameterFile>(drive, ParFile)));
                        }
                    }
                }
                else
                {
                    MessageDialog.Error(SR.SaveBeforeLoadFailedText, SR.SaveErrorCaption);
                }
            }
        }

        private void Print(bool printPreview)
        {
            if (_printingManager == null)
            {
                _logger.Error("Print manager is null (ParFileEditorViewModel.Print)");
                return;
            }

            var header = CreateFilePrintHeader(_parFile);
            var action = new PrintActionSettings(printPreview);
            _printingManager.PrintParameterFile(header, action);
        }

        private void OnOpenParameterFile()
        {
            var openFileDlg = new OpenFileDialog
            {
                Filter =
                    ParameterFileExtensions.ParameterFileFilterText + "|" + ParameterFileExtensions.MacroParameterFileFilterText + "|" + GeneralFileExtensions.AllFilesFilterText
            };

            // Start from the currently loaded file, if any
            if (_parFile != null && !string.IsNullOrEmpty(_parFile.FullPath))
            {
                openFileDlg.FileName = _parFile.FullPath;
                openFileDlg.InitialDirectory = Path.GetDirectoryName(_parFile.FullPath);
            }

            // Open the file the user selected
            if (openFileDlg.ShowDialog() == true)
                InternalOpenFile(openFileDlg.FileName);
        }

        private bool OnCanSaveParameterFile()
        {
            return ParFile != null;
        }

        private void OnSaveParameterFile()
        {
            if (ParFile != null)
            {
                // A read-only file, or one no longer on disk, goes to Save As instead of failing.
                if (ParFile.IsReadOnly || !File.Exists(ParFile.FullPath))
                {
                    OnSaveParameterFileAs();
                    return;
                }

                try
                {
                    if (ParFile.Save() != ParameterFileStatus.Ok)
                    {
                        DisplayFailedToSaveDialog();
                        return;
                    }
                    UpdateLastSavedInfo();
                    _modified = false;
                }
                catch (DirectoryNotFoundException)
                {
                    OnSaveParameterFileAs();
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "Parameter File Save Exception");

                    DisplayFailedToSaveDialog();
                }
            }
        }

        private void OnSaveParameterFileAs()
        {
            if (ParFile != null)
            {
                // Prepare the file save dialog based on the loaded file information
                var saveFileDlg = new SaveFileDialog
                {
                    Filter = ParFile.FileType == ParameterFileType.ModifiedParameters
                        ? ParameterFileExtensions.MacroParameterFileFilterText
                        : ParameterFileExtensions.ParameterFileFilterText
                };

                if (_isCustomList)
                    saveFileDlg.Filter = ParameterFileExtensions.CustomListFileFilterText;

                saveFileDlg.FileName = new FileInfo(ParFile.FullPath).Name;

                Guid fileStoreId = Guid.Empty;
                // This choice picks both the dialog's start folder and the filestore told about
                // the saved file. Macro files that are not custom lists fall to the macro store.
                if (ParFile.FileType == ParameterFileType.Full)
                {
                    fileStoreId = FileStoreIdentifiers.ParameterFileStore;
                }
                else if (_isCustomList)
                {
                    fileStoreId = FileStoreIdentifiers.DriveCustomListFileStore;
                }
                else
                {
                    fileStoreId = FileStoreIdentifiers.MacroFileStore;
                }

                // Need to check for remote file previously loaded and display some other path
                // as this path is not a valid one for display
                saveFileDlg.InitialDirectory = Directory.Exists(_parFile.FullPath)
                    ? Path.GetDirectoryName(_parFile.FullPath)
                    : GetFilestorePath(fileStoreId);

                // If we chose to save the file, do so
                if (saveFileDlg.ShowDialog() == true)
                {
                    try
                    {
                        if (ParFile.SaveAs(saveFileDlg.FileName) != ParameterFileStatus.Ok)
                        {
                            DisplayFailedToSaveDialog();
                            return;
                        }
                        _modified = false;
                        UpdateLastSavedInfo();

                        // Support remote file deletion
                        WatchForFileDeletion(ParFile.FullPath);

                        var drive = AssociatedObject as IDevice;
                        Title = (drive != null)
                            ? string.Format("{0}({1})", new FileInfo(ParFile.FullPath).Name, drive.GetDisplayNameOrAddress())
                            : new FileInfo(ParFile.FullPath).Name;

                        UpdateFileStore(saveFileDlg.FileName, fileStoreId);
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(ex, "Parameter File Save As Exception");

                        DisplayFailedToSaveDialog();
                    }
                }
            }
        }

        private static void DisplayFailedToSaveDialog()
        {
            var caption = SR.DisplayFailedToSaveDialog_Caption;
            var messageBoxText = SR.DisplayFailedToSaveDialog_Title;
            MessageDialog.Error(caption, messageBoxText);
        }

        /// <summary>
        /// Updates the filestore.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="filestoreIdentifier">The filestore identifier.</param>
        private void UpdateFileStore(string filename, Guid filestoreIdentifier)
        {
            if (AssociatedObject is CTItem node)
            {
                CTItem deviceNode = CTItem.RecursiveParentLookup<IDevice>(node);
                if (deviceNode != null)
                {
                    IFilestoreServiceProvider filestoreToQuery = deviceNode.GetChild<IFilestoreServiceProvider>(filestoreIdentifier);
                    if (filestoreToQuery != null)
                    {
                        // A file saved inside the store folder only needs a refresh when the store
                        // is not already monitoring. A file saved elsewhere is registered with the
                        // store explicitly.
                        if (filestoreToQuery.Filestore.IsLocationInStore(filename))
                        {
                            if (!filestoreToQuery.Filestore.IsMonitoring)
                            {
                                // file saved would not be in the filestore, refresh filestore
                                filestoreToQuery.Filestore.Refresh();
                            }
                        }
                        else
                        {
                            filestoreToQuery.Filestore.AddFile(string.Empty, filename, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the filestore path.
        /// </summary>
        /// <param name="filestoreIdentifier">The filestore identifier.</param>
        private string GetFilestorePath(Guid filestoreIdentifier)
        {
            if (AssociatedObject is CTItem node)
            {
                CTItem deviceNode = CTItem.RecursiveParentLookup<IDevice>(node);
                if (deviceNode != null)
                {
                    IFilestoreServiceProvider filestoreToQuery = deviceNode.GetChild<IFilestoreServiceProvider>(filestoreIdentifier);
                    if (filestoreToQuery != null)
                    {
                        return filestoreToQuery.Filestore.Path;
                    }
                }
            }

            // default to the local personal folder
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }

        private void OnDefaultAllValues()
        {
            var defDlg = new DefaultDialog(ParFile) { Owner = Application.Current.MainWindow };
            if (defDlg.ShowDialog() == true)
            {
                // The dialog supplies the region and the scope of the reset. Cancelling leaves all
                // values unchanged.
                ParFile.Default(defDlg.Region, defDlg.DefaultScope);
            }
        }

        private bool OnCanDefaultAllValues()
        {
            return ParFile != null;
        }

        private void OnPrint()
        {
            Print(false);
        }

        private bool OnCanPrint()
        {
            return ParFile != null;
        }

        private void OnExportPdfData()
        {
            if (_printingManager == null)
            {
                _logger.Error("Print manager is null");
                return;
            }

            if (AssociatedObject is IDevice)
            {
                string filePath = PromptForPDFSavePath();
                if (!string.IsNullOrEmpty(filePath))
                {
                    // The first check above already returns on a null manager, so this one never
                    // triggers.
                    if (_printingManager == null)
                    {
                        _logger.Error("Print manager is null (ParFileEditorViewModel.Export PDF)");
                        return;
                    }

                    var header = CreateFilePrintHeader(_parFile);
                    var action = new PrintActionSettings(filePath);
                    _printingManager.PrintParameterFile(header, action);

                    // Only opened if printing actually produced the file. Failure to launch a
                    // viewer is logged and does not count as an export failure.
                    if (File.Exists(filePath))
                    {
                        // We attempt to launch the PDF viewer with the exported PDF, this will in most cases
                        // relate to an installed PDF viewer
                        try
                        {
                            Process.Start(filePath);
                        }
                        catch (Exception ex)
                        {
                            _logger.Error(ex, "Failed to launch PDF after creation");
                        }
                    }
                }
            }
            else
            {
                _logger.Error("AssociatedObject is not of type IDevice");
            }
        }

        private FilePrintHeaderSettings CreateFilePrintHeader(IExtendedParameterFile parFile)
        {
            if (_printHeaderFactory == null)
                return null;

            return _printHeaderFactory.CreateFilePrintHeader(parFile);
        }

        private string PromptForPDFSavePath()
        {
            string defaultPath = IsMacroFile ?
                "MacroFileExport.pdf" :
                "ParameterFileExport.pdf";
            var sfd = new SaveFileDialog
            {
                Filter = "PDF files (*.pdf)|*.pdf",
                FileName = defaultPath
            };

            if (sfd.ShowDialog() == true)
                return sfd.FileName;

            return string.Empty;
        }

        private void OnPrintPreview()
        {
            Print(true);
        }

        private bool OnCanPrintPreview()
        {
            return ParFile != null;
        }

        private void OnDeleteParameterFromMacroFile()
        {
            if (CurrentSelections == null)
                return;

            foreach (var item in CurrentSelections)
            {
                var parameter = item as IParameter;
                if (parameter != null)
                {
                    // Removal only happens when the shown source can be modified. Selected items
                    // that are not parameters are skipped.
                    if (_currentParameters is IModifiableParameterSet pset)
                        pset.RemoveParameter(parameter.MenuNumber, parameter.Number);
                }
            }
        }

        private bool OnCanAddParameterToFile()
        {
            // False until the macro navigation panel has been created, because
            // _macroParameterViewModel is only created lazily by MacroParameterPanel.
            return _isMacroFile && _macroParameterViewModel != null && _macroParameterViewModel.SelectedParameters != null && _macroParameterViewModel.SelectedParameters.Count > 0;
        }

        private bool OnCanDeleteParameterFromFile()
        {
            return _isMacroFile && CurrentSelections != null && CurrentSelections.Any();
        }

        private void OnAddParameterToFile()
        {
            var slot = _macroParameterViewModel.SelectedOption;
            var parameters = _macroParameterViewModel.SelectedParameters;

            if (ParFile != null && parameters != null && parameters.Count > 0)
            {
                // Parameters go into the slot chosen in the macro panel. If the file has no such
                // slot, nothing is added.
                var fsp = ParFile.Slot(slot);
                if (fsp != null)
                {
                    foreach (IParameter p in parameters)
                    {
                        fsp.AddParameter(p);

                        // Set up this new parameter with its default value
                        SetValueToDefault(p);
                    }

                    // Don't do a full rebuild - adding parameter to listing and navigation tree handled
                    // By their own service implementations
                    _navigationViewModel.SelectMenu(slot, ((IParameter)parameters[0]).MenuNumber);
                }
            }
        }

        private void OnDeleteAllParameters()
        {
            var result =
                MessageDialog.Show(SR.ConfirmDeleteAllParameters, SR.DeleteAllTitle, MessageBoxButton.YesNo,
                                          MessageBoxImage.Question, MessageBoxResult.No);
            if (result == MessageBoxResult.Yes)
            {
                // Clear the drive Parameter File
                ((IModifiableParameterSet)ParFile).Clear();

                // For each slot found in the parameter file
                foreach (var slot in ParFile.Slots)
                {
                    // Clear it's parameters
                    ((IModifiableParameterSet)slot).Clear();
                }

                if (_viewModel != null)
                    _viewModel.Rebuild();
                _navigationViewModel.Rebuild();
            }
        }

        private bool OnCanAddOrRemoveParameters()
        {
            return _isMacroFile;
        }

        /// <summary>
        /// Called when [key down message].
        /// </summary>
        /// <param name="e">The Event</param>
        public void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                // Delete removes parameters only from macro files and custom lists, and never
                // while a cell is being edited. The key is marked handled only in that case.
                if (ParFile != null && ParFile.FileType != ParameterFileType.Full && !_viewModel.Editing)
                {
                    OnDeleteParameterFromMacroFile();
                    e.Handled = true;
                }
            }
        }

        internal void ShowNotes()
        {
            Content = NotesContent;
            CurrentSelection = _parFile;
        }

        internal void ShowMenu(IParameters paramSet, int menu)
        {
            Content = ParameterListViewModel;

            if (Content != null)
            {
                // Menu -1 removes the menu filter, so the predicate keeps whatever is still
                // flagged CurrentlyFiltered.
                _currentParameterFilter = menu == -1
                    ? null :
                    new SimpleParameterFilter(menu);

                // Change sources
                if (_currentParameters != paramSet)
                {
                    _currentParameters = paramSet;
                    if (_viewModel != null)
                    {
                        _viewModel.ParameterSource = _currentParameters;
                    }
                }
                else
                {
                    if (_viewModel != null)
                    {
                        _viewModel.ParameterSource = _currentParameters;
                    }

                    // Hide Values
                    if (_isCustomList)
                        _viewModel.ShowValuesColumn = false;
                    _viewModel.Refresh(true);
                }
            }
        }

        internal void ShowDriveProperties()
        {
            if (_driveViewModel == null)
                _driveViewModel = new DrivePropertyViewModel(_parFile);
            Content = _driveViewModel;
            CurrentSelection = _parFile;
        }

        internal void ShowOptionProperties(int slot)
        {
            if (_isCustomList)
            {
                ShowNoContent();
                return;
            }

            // One option view per slot is cached so that returning to a slot keeps its state. The
            // ParFile setter empties the cache.
            if (!_optionViewCache.ContainsKey(slot))
            {
                var optionView = new OptionPropertyView()
                {
                    DataContext = new OptionPropertyViewModel(ParFile, slot)
                };

                _optionViewCache[slot] = optionView;
            }

            Content = _optionViewCache[slot];
        }

        internal void ShowNoContent()
        {
            Content = null;
        }

        private void SetValueToDefault(IParameter p)
        {
            if (_isCustomList)
                return;

            // When a parameter has no default, a range that includes zero gives 0. Otherwise the
            // minimum is used. For example, -10..10 gives 0, and 5..20 gives 5.
            if (p.NoDefault)
            {
                PValue minimum = p.Minimum;
                PValue maximum = p.Maximum;

                // If the range is negative to positive, set to 0, else set to the minimum allowed value
                if (minimum <= 0 && maximum >= 0)
                    p.SetValue(decimal.Zero);
                else
                    p.SetValue(minimum);
            }
            else
            {
                p.SetValue(p.Default);
            }
        }

        /// <summary>
        /// Tries to open the file provided
        /// </summary>
        private bool InternalOpenFile(string file)
        {
            // A new file object for each open attempt. On failure it is dropped and the current
            // ParFile stays as it was.
            var pf = IoC.GetInstance<IExtendedParameterFile>();

            // Go!
            ParameterFileStatus status;

            // On first open _isCustomList is still false, because it is set by the ParFile setter
            // only after a load succeeds. LoadForDevice is therefore used only when a file is
            // reopened after a custom list was loaded.
            if (_isCustomList)
            {
                status = pf.LoadForDevice(file, AssociatedObject as IDevice);
            }
            else
            {
                status = pf.Load(file);
            }

            if (status == ParameterFileStatus.Ok)
            {
                // A file can load with status Ok and still lack a parameter manager. In that case
                // it is not shown and the method returns false.
                if (pf.ParameterManager == null)
                {
                    MessageDialog.Warning(SR.FileHasInsufficientInfoError, SR.FileLoadErrorTitle);
                }
                else
                {
                    // if desktop then set the slot numbers to match for better legibility
                    IParameterFile pfInner = pf.BaseParameterFile;
                    // The flag is ORed in so that options already set on the base file are kept.
                    pfInner.ParameterSerialisationOptions |= ParameterSerialisationOptions.MatchSlotForOptionModules;

                    // Save for parameter view
                    ParFile = pf;
                    // Set after ParFile so the setter's reset runs before ownership is assigned.
                    ParFile.Owner = AssociatedObject; // We own it...

                    // Set window title
                    var fileInfo = new FileInfo(file);

                    var drive = AssociatedObject as IDevice;
                    Title = (drive != null)
                        ? string.Format("{0}({1})", fileInfo.Name, drive.GetDisplayNameOrAddress())
                        : fileInfo.Name;

                    // The write time must be stored before watching starts, or OnViewActivated
                    // would report the file just opened as modified outside.
                    UpdateLastSavedInfo();

                    // Watch for file deletion (remote support)
                    WatchForFileDeletion(file);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Controlled closing of files
        /// </summary>
        private void WatchForFileDeletion(string file)
        {
            // Events are turned off first so that an early return below leaves the watcher
            // inactive, and the previous file's Path and Filter never keep raising events.
            _fileSystemWatcher.EnableRaisingEvents = false;

            if (string.IsNullOrEmpty(file))
            {
                _logger.Warn("Unable to start file system watcher because file not specified");
                return;
            }

            FileInfo fi;
            try
            {
                fi = new FileInfo(file);
            }
            catch (Exception ex)
            {
                _logger.Warn(ex, "Failed to start file system watcher for file: {0}", file);
                return;
            }

            if (!fi.Exists)
            {
                _logger.Warn("Unable to start file system watcher because file does not exist: {0}", file);
                return;
            }

            _logger.Debug("Starting to watch for deletion of file: {0}", file);

            // Start watching for this file delete
            _fileSystemWatcher.Path = fi.DirectoryName;
            _fileSystemWatcher.Filter = fi.Name;
            _fileSystemWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Raised on a FileSystemWatcher thread pool thread, so closing the view is posted through
        /// the AsyncOperation captured in Initialise, which marshals back to the context that
        /// created it.
        /// </summary>
        private void OnFileSystemWatcher_Deleted(object sender, FileSystemEventArgs e)
        {
            _logger.Info("Closing editor because of the deletion of the file being edited: {0}", e.FullPath);

            // Fire event to the UI Thread. Close this window
            _asyncOperation.Post(m =>
            {
                _workspaceManager.CloseView(UniqueId);
            }, null);
        }

        /// <summary>
        /// Runs on a FileSystemWatcher thread pool thread, not the UI thread. SaveAs to the new
        /// path is how the in-memory file learns its new location; the watcher is then re-pointed,
        /// because its Filter still names the old file and would miss later events.
        /// </summary>
        private void OnFileSystemWatcher_Renamed(object sender, FileSystemEventArgs e)
        {
            _logger.Info("File has been been renamed to {0}", e.FullPath);

            // Update the file info for this file
            ParFile.SaveAs(e.FullPath);

            // Start watching the new file
            WatchForFileDeletion(ParFile.FullPath);

            // File name & window title update
            ExecuteRename();
        }

        /// <summary>
        /// Only a DisplayName change matters, because the title embeds the device display name.
        /// ExecuteRename posts its work, so calling it more than once only repeats the same title
        /// update.
        /// </summary>
        void DeviceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DisplayName")
            {
                ExecuteRename();

                var dev = sender as IDrive;
                if (dev != null)
                {
                    foreach (var slot in dev.Slots)
                    {
                        // When slot is connected to an option Add slot to list as well
                        if (slot.Device != null)
                            ExecuteRename();
                    }
                }
            }
        }

        /// <summary>
        /// May be called from non-UI threads. ParFile is read inside the posted callback, and null
        /// is checked there, because the view may close and null the file before the callback runs.
        /// </summary>
        private void ExecuteRename()
        {
            // Listing UI thread
            _asyncOperation.Post(l =>
            {
                // update title to the new file name
                var pf = ParFile;
                if (pf == null)
                    return;

                var drive = AssociatedObject as IDevice;
                Title = (drive != null)
                    ? string.Format("{0}({1})", new FileInfo(pf.FullPath).Name, drive.GetDisplayNameOrAddress())
                    : new FileInfo(pf.FullPath).Name;
            }, null);
        }

        /// <summary>
        /// Generic save handler - save if modified
        /// <param name="allowCancel">true if the user can cancel the save</param>
        /// </summary>
        private bool QuerySaveIfModified(bool allowCancel)
        {
            // Custom list does not prompt
            if (_isCustomList)
                return true;

            // If parameter file null, or unmodified, no action needed
            if (ParFile == null || (!ParFile.Modified && !_modified))
                return true;

            // Parameter file has changed, ask to save
            var result = MessageDialog.Show(SR.SaveChanges, SR.SaveChangesTitle,
                allowCancel ? MessageBoxButton.YesNoCancel : MessageBoxButton.YesNo, MessageBoxImage.Question,
                MessageBoxResult.Yes);

            if (result == MessageBoxResult.Yes && ParFile.Save() != ParameterFileStatus.Ok)
            {
                DisplayFailedToSaveDialog();
                return !allowCancel;
            }

            return result != MessageBoxResult.Cancel;
        }

        /// <summary>
        /// Predicate for the listing's collection filter. CurrentlyFiltered is both read and
        /// written here, so a parameter the menu filter hides stays hidden on later passes until
        /// something outside this method sets the flag again.
        /// </summary>
        private bool ParameterFilterPredicate(object value)
        {
            bool verdict = false;
            if (!(value is DynamicParameterViewModel parameter))
                return false;

            if (_currentParameterFilter == null)
            {
                // Retain if not filtered
                verdict = parameter.CurrentlyFiltered;
            }
            else
            {
                if (parameter.CurrentlyFiltered)
                {
                    // -1 in either field acts as a wildcard. For example, menu 3 with parameter -1
                    // keeps every parameter of menu 3.
                    var menuSpec = _currentParameterFilter.MenuNumber == -1 || _currentParameterFilter.MenuNumber == parameter.MenuNumber;
                    var parameterSpec = _currentParameterFilter.ParameterNumber == -1 || _currentParameterFilter.ParameterNumber == parameter.ParameterNumber;

                    verdict = menuSpec && parameterSpec;
                }
            }

            parameter.CurrentlyFiltered = verdict;

            return verdict;
        }

        /// <summary>
        /// Update the modification date and other fields
        /// </summary>
        private void UpdateLastSavedInfo()
        {
            if (ParFile != null)
            {
                // Get the last modified datetime of the parameter file
                var file = new FileInfo(ParFile.FullPath);
                if (file.Exists)
                    _lastFileModified = file.LastWriteTime;
            }
        }

        private MessageBoxResult PromptReloadData(string filename)
        {
            return MessageDialog.YesNo(
                string.Format(SR.ReloadFilePrompt, filename),
                _isCustomList ? SR.CustomListModified : SR.MacroFileModified,
                MessageBoxResult.Yes);
        }

        private void OnSlot_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Device" && sender is ISlot)
            {
                var slot = sender as ISlot;
                UpdateCustomListOption(slot);
            }
        }

        private void UpdateCustomListOption(ISlot slot)
        {
            if (slot == null)
                return;

            // A device is no longer attached, remove the option module from the custom list
            if (slot.Device == null)
            {
                _logger.Debug("Removing option module from slot {0} in custom list", slot.Number);
                // With the device gone, the option for this slot is removed from the list.
                _parFile.RemoveOption(slot.Number);
            }
            else
            {
                // See if the a module of the same classifier is already assigned to the slot
                var fsp = _parFile.Slot(slot.Number);
                // An option is re-added only when the slot is missing from the list or holds a
                // different classifier, so an unchanged module is never added twice.
                if (fsp == null || fsp.Classifier == null || !fsp.Classifier.Equals(slot.Device.Classifier))
                {
                    _logger.Debug("Assigning option module '{0}' to slot {1} in custom list", slot.Device.Classifier, slot.Number);
                    _parFile.AddOption(slot.Number, slot.Device.Classifier, false);
                }
            }
        }

        public override void OnViewClosing(ViewClosingEventArgs args)
        {
            // While the drive reloads, changes are saved without a prompt, and closing can never
            // be cancelled.
            if (args.Reason == ViewClosingReason.DriveDetachedReload)
            {
                _logger.Debug("Saving changes without asking user because drive is being reloaded.");
                ParFile?.Save();
                return; // we don't want to ask the user anything when the drive is being reloaded...
            }
            
            // Returns false when the user picks Cancel or saving fails. Choosing No closes without saving.
            if (!QuerySaveIfModified(true))
            {
                args.Cancel = true;
            }
        }

        public override void OnViewClosed()
        {
            base.OnViewClosed();

            // The file is disposed and then nulled, so posted callbacks that run later find
            // ParFile null and return.
            if (_parFile != null)
            {
                _parFile.Dispose();
                _parFile = null;
            }

            // un-subscribe from drive events
            var driveObject = AssociatedObject as IDevice;
            if (driveObject != null)
            {
                driveObject.PropertyChanged -= DeviceOnPropertyChanged;
            }

            // not always instantiated
            if (_fileSystemWatcher != null)
            {
                _fileSystemWatcher.Deleted -= OnFileSystemWatcher_Deleted;
                _fileSystemWatcher.Renamed -= OnFileSystemWatcher_Renamed;

                _fileSystemWatcher.Dispose();
                _fileSystemWatcher = null;
            }

            if (_isCustomList)
            {
                var device = AssociatedObject as IDevice;
                if (device != null)
                {
                    foreach (var slot in device.Slots)
                    {
                        // Also unsubscribe from slot changes
                        slot.PropertyChanged -= OnSlot_PropertyChanged;
                    }
                }
            }
        }

        public override void OnViewActivated()
        {
            // Check if file is already edited or if file was modified in another program
            if (ParFile != null && ParFile.FileType != ParameterFileType.Full)
            {
                // Posted so the prompt appears after activation has finished. ParFile is read
                // again inside, since the view may close in between.
                Application.Current.Dispatcher.BeginInvoke(
                    DispatcherPriority.Normal,
                    new Action(() =>
                    {
                        var pff = ParFile;
                        if (pff == null)
                            return;

                        var fi = new FileInfo(pff.FullPath);
                        // The stored write time is set on load and save. Any difference, older or
                        // newer, counts as an outside change. If the user declines the reload, the
                        // new time is stored so the prompt does not repeat on every activation.
                        if (!DateTime.Equals(fi.LastWriteTime, _lastFileModified))
                        {
                            // Prompt file reload!
                            if (PromptReloadData(fi.Name) == MessageBoxResult.Yes)
                            {
                                // New Listing - reset bindings to old 
                                _viewModel = null;

                                InternalOpenFile(fi.FullName);

                                // Recall the nag that gets overwritten.
                                Content = ParameterListViewModel;
                            }
                            else
                            {
                                UpdateLastSavedInfo();
                            }
                        }
                    }));
            }
        }

        /// <summary>
        /// Custom lists have no save prompt (QuerySaveIfModified returns true for them), so they
        /// are written whenever the view loses focus. A failure is only logged, so switching views
        /// never throws.
        /// </summary>
        public override void OnViewDeactivated()
        {
            try
            {
                if (ParFile != null && _isCustomList && File.Exists(ParFile.FullPath))
                {
                    // auto save when custom lists when the view deactives
                    ParFile.Save();

                    UpdateLastSavedInfo();
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Failed to save custom list when view deactivated");
            }

            base.OnViewDeactivated();
        }

        #region Selection provider

        public void Clear()
        {
        }

        /// <summary>
        /// Setting a single selection also replaces the array with a one-item array. Setting it to
        /// null leaves an array holding null, while SelectionCount drops to 0.
        /// </summary>
        public object CurrentSelection
        {
            get => _currentSelection;
            set
            {
                if (_currentSelection != value)
                {
                    // Changing is raised with the old selections before the change and Changed
                    // after it. Listeners depend on this order.
                    SelectionChanging?.Invoke(this, new SelectionChangingArgs(this, CurrentSelections));
                    _currentSelection = value;
                    _currentSelections = new[] { _currentSelection };
                    SelectionCount = _currentSelection != null ? 1 : 0;
                    SelectionChanged?.Invoke(this, new SelectionChangedArgs(this));
                }
            }
        }

        private object[] _currentSelections;

        public object[] CurrentSelections
        {
            get => _currentSelections;
            set
            {
                if (_currentSelections != value)
                {
                    SelectionChanging?.Invoke(this, new SelectionChangingArgs(this, CurrentSelections));
                    _currentSelections = value;
                    if (value != null)
                    {
                        // An empty array counts as no primary selection, and its count is 0.
                        _currentSelection = _currentSelections.Length > 0 ? _currentSelections[0] : null;
                        SelectionCount = _currentSelections.Length;
                    }
                    else
                    {
                        _currentSelection = null;
                        SelectionCount = 0;
                    }
                    SelectionChanged?.Invoke(this, new SelectionChangedArgs(this));
                }
            }
        }

        public int SelectionCount { get; private set; }

        public event SelectionChangingHandler SelectionChanging;

        public event SelectionChangedHandler SelectionChanged;

        #endregion
    }
}
