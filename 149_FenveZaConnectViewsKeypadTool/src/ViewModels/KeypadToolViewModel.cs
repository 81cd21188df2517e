/*
 * Runs a keypad tool view that detects the keypads fitted to a drive, loads or builds keypad
 * language and font files, and sends them, erase files or firmware to the chosen keypad. The
 * fitted-keypad bitmask in menu 98, parameter 43 is read directly by FindKeypads or polled through
 * a value monitor. FindKeypads rebuilds Keypads and picks CurrentKeypadInfo, and that setter
 * reruns file validation and slot preselection. Programming uses either a user-chosen keypad file
 * (_keypadFile with its strings and font parts) or strings and font files generated into the temp
 * folder, and generated files are deleted after a transfer or when the view closes. TransferActive
 * is held true around each transfer dialog so polling cannot start a detection mid-transfer, and
 * each transfer ends with a fresh FindKeypads.
 */
namespace FenveZa.Connect.Views.KeypadTool.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using ActivityShell.Application.Services.Messages;
    using ActivityShell.Contracts.UI;
    using Common.Utils;
    using Common.Utils.MVVM.Commands;
    using FenveZa.Connect.Views.KeypadTool.Dialogs;
    using FenveZa.Connect.Views.KeypadTool.Files;
    using FenveZa.Connect.Views.KeypadTool.Helpers;
    using FenveZa.Connect.Views.KeypadTool.Keypad;
    using FenveZa.Connect.Views.KeypadTool.Strings;
    using FenveZa.Connect.Views.KeypadTool.Views;
    using FenveZa.Connection;
    using FenveZa.Devices;
    using FenveZa.Identification;
    using FenveZa.KeypadSupport;
    using FenveZa.Services.UI.Views;
    using FenveZa.Transfers;
    using Common.Devices;
    using Core;
    using Microsoft.Win32;
    using NLog;
    using Parameters;
    using Parameters.Values;
    using UICommon.WPFCustomControls;

    /// <summary>
    /// View model for the keypad tool view
    /// </summary>
    [ExportDriveView("Connect.Views.KeypadTool")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class KeypadToolViewModel : DriveViewModelBase
    {
        /// <summary>
        /// Compared with the result of Path.GetExtension using plain string equality, so the match
        /// is case-sensitive and a file ending ".FIRMWARE" is not treated as an advanced keypad
        /// package.
        /// </summary>
        private const string AdvancedKeypadFirmwareExtension = ".firmware";
        /// <summary>
        /// Menu and parameter holding the bitmask of fitted keypads; both the direct read in
        /// FindKeypads and the polling monitor use this pair.
        /// </summary>
        private const int KeypadsFittedMenu = 98;
        private const int KeypadsFittedParam = 43;
        /// <summary>
        /// Name of the device parameter read by InKeypadMode to decide whether firmware updates of
        /// advanced keypads must be refused.
        /// </summary>
        private const string RefSelectorParam = "ReferenceSelector";
        private string _selectedLanguageFile;
        private ICommand _selectKeypadLanguageFileCommand;
        private ICommand _programKeypadCommand;
        private ICommand _testCommand;
        private ICommand _eraseLanguageCommand;
        private ICommand _updateFirmwareCommand;
        
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Handler for a user-chosen keypad file; while it is non-null, _stringsFile and _fontFile
        /// are its parts and are released through its Cleanup instead of being deleted
        /// individually.
        /// </summary>
        private KeypadFileHandler _keypadFile;
        /// <summary>
        /// Strings database to send, taken either from _keypadFile or from the temp file written by
        /// GenerateKeypadFile.
        /// </summary>
        private StringsFile _stringsFile;
        private FontFile _fontFile;
        private string _selectedKeypadFile;
        private KeypadInfo _currentKeypadInfo;
        private LanguageInfo _selectedLanguage;
        /// <summary>
        /// Jobs of the transfer currently shown; both are cleared as soon as the transfer dialog
        /// returns.
        /// </summary>
        private ITransferJob _stringsTransferJob;
        private ITransferJob _fontsTransferJob;
        /// <summary>
        /// OnCanRefreshStringCountCommand reports true only while this is null.
        /// </summary>
        private Task _countParametersTask;
        private string _customLanguageName;
        private string _numberOfCustomStrings;
        private bool _detectingKeypads = false;
        private IValueMonitor _valueMonitor;
        /// <summary>
        /// Raw fitted-keypads value used by the last detection; the monitor only starts a new
        /// detection when a polled value differs from it.
        /// </summary>
        private int _currentKeypadFittedValue;
        private bool _transferActive;
        /// <summary>
        /// Set when a fitted keypad could not be queried during detection, so the next Configured
        /// state of the device reruns FindKeypads.
        /// </summary>
        private bool _commsLossRefreshRequired;

        public ObservableCollection<KeypadInfo> Keypads { get; private set; }
        public KeypadInfo CurrentKeypadInfo
        {
            get
            {
                return _currentKeypadInfo;
            }

            set
            {
                // object.Equals treats two nulls as equal, so repeatedly clearing the keypad
                // raises no change notification.
                if (Equals(value, _currentKeypadInfo))
                {
                    return;
                }

                _currentKeypadInfo = value;
                RaisePropertyChanged("CurrentKeypadInfo");
                // Preselects a slot on the new keypad for the current language, using LCID 2057
                // when no language is selected; UpdateLanguageSlotSelection returns early when the
                // new keypad is null.
                UpdateLanguageSlotSelection(_selectedLanguage?.LCID ?? 2057);
                if (_currentKeypadInfo != null)
                {
                    // Rechecks the chosen file against the new keypad's schema version; skipped
                    // for null so clearing the keypad on going offline or closing does not reload
                    // the file.
                    KeypadFileChanged();
                }
            }
        }

        /// <summary>
        /// Will be local keypad in both local and remote operating modes
        /// </summary>
        public KeypadInfo LocalKeypadInfo { get; set; }

        /// <summary>
        /// Only available in remote mode, returns null if they aren't using one
        /// </summary>
        public KeypadInfo RemoteKeypadInfo { get; set; }

        /// <summary>
        /// Besides the UI binding, this flag blocks the monitor, the configuration-state retry and
        /// the DetectKeypads command, so detections do not overlap.
        /// </summary>
        public bool DetectingKeypads
        {
            get => _detectingKeypads;

            set
            {
                if (value.Equals(_detectingKeypads))
                {
                    return;
                }

                _detectingKeypads = value;
                RaisePropertyChanged("DetectingKeypads");
            }
        }

        public string SelectedKeypadFile
        {
            get => _selectedKeypadFile;

            set
            {
                if (value == _selectedKeypadFile)
                {
                    return;
                }

                _selectedKeypadFile = value;
                RaisePropertyChanged("SelectedKeypadFile");
                // Loading the new path first releases any previously loaded file and its extracted
                // parts.
                KeypadFileChanged();
            }
        }

        public List<LanguageInfo> AvailableLanguages { get; private set; }
        public string CustomLanguageName
        {
            get => _customLanguageName;

            set
            {
                if (value == _customLanguageName)
                {
                    return;
                }

                // A non-empty result is the offending content; throwing before assignment leaves
                // the previous custom name in place.
                var invalid = KeypadStrings.CheckStringContent(value);
                if (invalid != String.Empty)
                    throw new ArgumentException(SR.StringHasIllegalCharacters + invalid);

                _customLanguageName = value;
                RaisePropertyChanged("CustomLanguageName");
            }
        }

        public string SelectedLanguageFile
        {
            get => _selectedLanguageFile;

            set
            {
                if (value == _selectedLanguageFile)
                {
                    return;
                }

                _selectedLanguageFile = value;
                RaisePropertyChanged("SelectedLanguageFile");
            }
        }

        public LanguageInfo SelectedLanguage
        {
            get => _selectedLanguage;

            set
            {
                if (Equals(value, _selectedLanguage))
                {
                    return;
                }

                _selectedLanguage = value;
                RaisePropertyChanged("SelectedLanguage");
                // Moves the slot selection on the current keypad to the slot that suits the newly
                // chosen language.
                UpdateLanguageSlotSelection(_selectedLanguage.LCID);
            }
        }

        /// <summary>
        /// While true, OnMonitoredParameterUpdate ignores changes in the fitted-keypads value,
        /// since a transfer can make the keypad briefly disappear.
        /// </summary>
        public bool TransferActive
        {
            get => _transferActive;
            set
            {
                if(value.Equals(_transferActive))
                {
                    return;
                }

                _transferActive = value;
                RaisePropertyChanged("TransferActive");
            }
        }

        public bool IsDriveOnline => ViewDevice.OnlineState == OnlineState.Online;

        public KeypadToolViewModel()
        {
            // The collection is created once so bindings keep the same instance; Initialise,
            // FindKeypads and OnViewClosed only clear and refill it.
            Keypads = new ObservableCollection<KeypadInfo>();
        }

        public override void Initialise()
        {
            base.Initialise();
            Keypads.Clear();
            AvailableLanguages = new List<LanguageInfo>();

            // Neutral cultures are sorted ordinally by display name, which fixes the order of the
            // language list shown to the user.
            var cultures = CultureInfo.GetCultures(CultureTypes.NeutralCultures).ToList();
            cultures.Sort((a, b) => String.CompareOrdinal(a.DisplayName, b.DisplayName));
            // A UI culture whose parent is the invariant culture is already neutral and is used as
            // is; otherwise its neutral parent is used, so fr-CA becomes fr and then transposes to
            // fr-FR below.
            var uiCulture = (CultureInfo.CurrentUICulture.Parent.LCID == 127) ? CultureInfo.CurrentUICulture : CultureInfo.CurrentUICulture.Parent;
            // LCID of the keypad culture that the UI language maps to; the loop below selects the
            // list entry with the same LCID.
            var bestMatch = TransposeNeutralCultureToKnownKeypadCulture(uiCulture).LCID;
            LanguageInfo selectedMatch = null;
            foreach (var culture in cultures)
            {
                if (culture.LCID == 127) continue; // "invariant"
                // Only neutral cultures are listed; en, fr, es, it and zh are replaced by their
                // specific keypad cultures, while every other language stays neutral.
                if (culture.Parent.LCID == 127)    // neutral, but not invariant
                {
                    var li = new LanguageInfo(TransposeNeutralCultureToKnownKeypadCulture(culture));
                    AvailableLanguages.Add(li);
                    if (li.LCID == bestMatch)
                    {
                        selectedMatch = li;
                    }
                }
            }

            // Select the language best matched to the user interface
            _selectedLanguage = selectedMatch ?? AvailableLanguages[0];

            // Determine whether a local keypad, remote keypad, or both are fitted
            ViewDevice.OnlineStateChanged += OnOnlineStateChanged;
            // Both handlers are removed in OnViewClosed; the configuration event is only used to
            // retry a detection that failed on comms loss.
            ViewDevice.ConfigurationStateChanged += OnViewDeviceConfigurationStateChanged;
            // When the device starts offline no detection runs here; OnOnlineStateChanged runs it
            // once the device comes online.
            if (ViewDevice.OnlineState == OnlineState.Online)
            {
                FindKeypads();
            }
            // Called whatever the online state is; the monitor is only added when the value
            // provider supports comms.
            ConfigureKeypadMonitor();
        }

        private void OnOnlineStateChanged(object sender, OnlineState state)
        {
            // States other than Online and Offline leave the keypads and the monitor as they are.
            if(state == OnlineState.Online)
            {
                RaisePropertyChanged("IsDriveOnline");
                FindKeypads();
                ConfigureKeypadMonitor();
            }
            else if(state == OnlineState.Offline)
            {
                // Clearing the keypad does not release the loaded keypad file, because the setter
                // skips KeypadFileChanged for null.
                CurrentKeypadInfo = null;
                RaisePropertyChanged("IsDriveOnline");
                // Adds or removes the monitor depending on the kind of value provider the device
                // has at this moment.
                ConfigureKeypadMonitor();
            }
        }

        /// <summary>
        /// Keeps at most one monitor, polling the fitted-keypads parameter with an interval
        /// argument of 1000. It is removed when forceRemove is set or the provider has no comms
        /// support, and a call made while a monitor already exists changes nothing.
        /// </summary>
        private void ConfigureKeypadMonitor(bool forceRemove = false)
        {
            var commsValueProvider = ViewDevice.ValueProvider as ICommsValueProvider;
            if(forceRemove || commsValueProvider == null)
            {
                if(_valueMonitor != null)
                {
                    Log.Debug("Removing keypad presence monitor");
                    // The handler is unhooked before disposal so no late update can reach this
                    // view model after the monitor is gone.
                    _valueMonitor.ParameterValueReturn -= OnMonitoredParameterUpdate;
                    _valueMonitor.Dispose();
                    _valueMonitor = null;
                }
            }
            else
            {
                if (_valueMonitor != null)
                {
                    return;
                }

                var monitorProvider = ViewDevice.ValueProvider as IValueMonitorProvider;
                if (monitorProvider != null)
                {
                    Log.Debug("Adding keypad presence monitor");
                    // The monitor is obtained for this view model, and AddMonitor below registers
                    // the fitted-keypads parameter on it.
                    _valueMonitor = monitorProvider.GetMonitor(this);
                    _valueMonitor.ParameterValueReturn += OnMonitoredParameterUpdate;
                    _valueMonitor.AddMonitor(KeypadsFittedMenu, KeypadsFittedParam, 1000);
                }
            }
        }

        private void OnMonitoredParameterUpdate(int menunumber, int parameternumber, PValue value)
        {
            // Starts a detection only for a valid value that differs from the last detection while
            // no transfer or detection runs; if the last value was 1 and a poll returns 3,
            // FindKeypads(3) runs without reading the parameter again.
            if (menunumber == KeypadsFittedMenu && parameternumber == KeypadsFittedParam &&
                !TransferActive && value.StatusOk && value.AsInt != _currentKeypadFittedValue && !DetectingKeypads)
            {
                FindKeypads(value.AsInt);
            }
        }

        private void OnViewDeviceConfigurationStateChanged(ConfigurationState state)
        {
            // Retries only after a detection that could not query a fitted keypad, once the device
            // reports Configured again.
            if (_commsLossRefreshRequired && state == ConfigurationState.Configured && !DetectingKeypads)
            {
                FindKeypads();
            }
        }

        private void OnSelectKeypadLanguageFile()
        {
            var dlg = new OpenFileDialog
            {
                Title = SR.SelectKeypadFileDialogTitle,
                FilterIndex = 0,
            };
            // The filter offers only files ending in .keypadlang, under the localised filter name.
            dlg.Filter = SR.KeypadLanguageFileFilterName + "|*" + ".keypadlang";
            if(dlg.ShowDialog() == true)
            {
                // Assigning the property loads and validates the file through KeypadFileChanged,
                // and the result is shown in SelectedLanguageFile.
                SelectedKeypadFile = dlg.FileName;
            }
        }

        private void OnProgramKeypadCommand()
        {
            // Have we already made the keypad file?
            if (_keypadFile == null)
            {
                // Not yet, so make it now
                if (!GenerateKeypadFile(ViewDevice))
                {
                    // GenerateKeypadFile has already told the user why it stopped, so nothing is
                    // sent.
                    return;
                }
            }
            else
            {
                // Update the language's standard slot - the user might have changed it
                var selSlot = CurrentKeypadInfo.SelectedSlotForProgramming;
                // A slot must be chosen because the loaded strings file is retargeted to it below.
                if (selSlot == null)
                {
                    MessageDialog.Warning(SR.MustSelectASlot);
                    return;
                }
                // The slot stored with the loaded file is overridden by the slot the user has
                // selected on the keypad.
                _stringsFile.LanguageSlot = selSlot.SlotIndex;

                // Check the font file version, update if required
                if (_fontFile == null || _fontFile.FontVersion < Fonts.Version)
                {
                    // The file's font is missing or older than the bundled fonts, so it is dropped
                    // and GenerateFontFile creates a bundled font file only if the keypad's own
                    // font is older; otherwise strings are sent alone.
                    if(_fontFile != null)
                    {
                        _fontFile.DeleteLocalFile();
                        _fontFile = null;
                    }
                    GenerateFontFile();
                }
                else if(_fontFile != null)
                {
                    // The file's font is older than the one already on the keypad, so it is
                    // dropped and only strings are sent; for example file font 2.0 against keypad
                    // font 2.1.
                    if(VersionHelpers.IntToVersion(_fontFile.FontVersion) < CurrentKeypadInfo.FontVersion)
                    {
                        _fontFile.DeleteLocalFile();
                        _fontFile = null;
                    }
                }
            }
            // Does nothing when no strings file exists; otherwise prepares the keypad and sends
            // strings, then font if present.
            CreateTransferJobsAndStart();
        }

        private bool OnCanProgramKeypadCommand()
        {
            // Enabled only for a programmable keypad when either no file is chosen, so one is
            // generated from the device, or the chosen file loaded without error; a chosen but
            // invalid file disables programming.
            return (CurrentKeypadInfo != null && CurrentKeypadInfo.IsProgrammable
                && (String.IsNullOrEmpty(SelectedKeypadFile) || _keypadFile != null));
        }

        private void OnEraseLanguageCommand()
        {
            // OnCanEraseLanguageCommand guarantees a selected slot here; a null result from
            // EraseFile means nothing is sent.
            var toBeErased = StringsFile.EraseFile(CurrentKeypadInfo.SelectedSlotForProgramming.SlotIndex);
            if(toBeErased == null)
            {
                return;
            }
            
            Log.Info("Sending erase file to " + toBeErased.DeviceFilePath);

            // A false result is reported as a lost connection and no erase file is sent.
            if(!CurrentKeypadInfo.PrepareKeypadForDownload(ViewDevice, null))
            {
                MessageDialog.Warning(SR.ConnectionLost, SR.KeypadToolTitle);
                return;
            }

            var transferDlg = new TransferDialog(new List<ITransferJob> 
            { 
                toBeErased.CreateTransferJob(ViewDevice, CurrentKeypadInfo.SlotAddress)
            });
            // Both flags are set on the dialog before it starts; they are the only settings that
            // differ from a firmware transfer.
            transferDlg.IgnorePostDownloadTimeout = true;
            transferDlg.IsEraseJob = true;
            // TransferActive stays true only while the dialog is shown; the temporary erase file
            // is then deleted and a rescan shows the slot's new state.
            TransferActive = true;
            transferDlg.ShowDialogAndStart();
            toBeErased.DeleteLocalFile();
            TransferActive = false;
            FindKeypads();
        }

        private bool OnCanEraseLanguageCommand()
        {
            return (CurrentKeypadInfo != null && CurrentKeypadInfo.IsProgrammable
                && CurrentKeypadInfo.SelectedSlotForProgramming != null && CurrentKeypadInfo.SelectedSlotForProgramming.IsEraseable);
        }

        private bool OnCanRefreshStringCountCommand()
        {
            // No refresh command is created in the shown code; this only reports whether a count
            // task is absent.
            return _countParametersTask == null;
        }
        
        private void OnDetectKeypads()
        {
            FindKeypads();
        }

        private void OnUpdateFirmware()
        {
            // Advanced keypads are refused while the reference selector is in keypad mode;
            // standard keypads skip this check.
            if((CurrentKeypadInfo?.IsAdvancedKeypad ?? false) && InKeypadMode)
            {
                MessageDialog.Warning(SR.InKeypadModeWarning, SR.InKeypadModeTitle);
                return;
            }
            // The first filter entry shows both .img and package files, and the next two show each
            // kind separately.
            var dlg = new OpenFileDialog()
            {
                Filter = String.Format("{0}|*.img;*{1}|{2}|*.img|{3}|*{1}",
                SR.AllKeypadFilesFilter, AdvancedKeypadFirmwareExtension, SR.FirmwareFileFilter,
                SR.AdvancedKeypadFirmwareFilter, AdvancedKeypadFirmwareExtension),
            };
            if(dlg.ShowDialog(Application.Current.MainWindow) == true)
            {
                var fileExt = Path.GetExtension(dlg.FileName);
                //Handle different file extensions
                if (!FileCompatibleWithKeypad(fileExt))
                {
                    MessageDialog.Warning(SR.KeypadFileIncompatible, SR.KeypadToolTitle);
                    return;
                }
                // Advanced keypads are updated through the package dialog using a connection from
                // the keypad, and the version checks below do not apply to them.
                if (fileExt == AdvancedKeypadFirmwareExtension)
                {
                    var conn = CurrentKeypadInfo.GetConnection(ViewDevice);
                    var packageDialog = new CTPackageDialogWindow(new PackageManagerViewModel(dlg.FileName, conn, ViewDevice))
                    {
                        WindowStartupLocation = WindowStartupLocation.CenterScreen,
                        Owner = Application.Current.MainWindow
                    };
                    TransferActive = true;
                    packageDialog.ShowDialog();
                    TransferActive = false;
                    FindKeypads();
                    return;
                }

                // Any other file is treated as a standard keypad firmware image and must pass its
                // own validity check.
                var firmware = new FirmwareFile(dlg.FileName);
                if (!firmware.IsValid)
                {
                    MessageDialog.Warning(SR.FirmwareFileInvalid, SR.KeypadToolTitle);
                    return;
                }
                if (firmware.Version < CurrentKeypadInfo.FirmwareVersion)
                {
                    if (firmware.Version.Major != CurrentKeypadInfo.FirmwareVersion.Major)
                    {
                        //Release minors are downwards compatible with each other.
                        //Releases with different majors are incompatible and should not be downgraded to.
                        //No reason to allow confirmation
                        MessageDialog.Info(string.Format(SR.FirmwareFileDowngradeInvalid, firmware.Version, CurrentKeypadInfo.FirmwareVersion), null, null);
                        return;
                    }
                    if (MessageDialog.YesNo(string.Format(SR.FirmwareFileDowngradeConfirmation, firmware.Version, CurrentKeypadInfo.FirmwareVersion),
                        SR.KeypadToolTitle, MessageBoxResult.No) != MessageBoxResult.Yes)
                    {
                        return;
                    }
                }
                else if (firmware.Version == CurrentKeypadInfo.FirmwareVersion)
                {
                    //same version
                    MessageDialog.Info(string.Format(SR.FirmwareFileSameVersion, firmware.Version), SR.KeypadToolTitle);
                    return;
                }
                else
                {
                    if (firmware.Version.Major != CurrentKeypadInfo.FirmwareVersion.Major)
                    {
                        //Release minors are downwards compatible with each other.
                        //Releases with different majors are incompatible and should not be upgraded to.
                        //No reason to allow confirmation
                        MessageDialog.Info(string.Format(SR.FirmwareFileUpgradeInvalid, firmware.Version, CurrentKeypadInfo.FirmwareVersion), null, null);
                        return;
                    }
                    if (MessageDialog.YesNo(string.Format(SR.FirmwareFileUpgradeConfirmation, firmware.Version),
                        SR.KeypadToolTitle, MessageBoxResult.No) != MessageBoxResult.Yes)
                    {
                        return;
                    }
                }
                // Unlike the strings and erase transfers, the keypad is not prepared for download
                // first and the post-download timeout is not ignored.
                var fwTransferDlg = new TransferDialog(new List<ITransferJob> 
                { 
                    firmware.CreateTransferJob(ViewDevice, CurrentKeypadInfo.SlotAddress)
                });
                TransferActive = true;
                fwTransferDlg.ShowDialogAndStart();
                TransferActive = false;
                FindKeypads();
            }
        }

        /// <summary>
        /// Returns true if the given file type is compatible with the currently selected keypad. 
        /// Advanced keypads only update via files of type AdvancedKeypadFirmwareExtension
        /// and standard keypads only update via files of type .img.
        /// </summary>
        /// <param name="fileType"></param>
        /// <returns></returns>
        private bool FileCompatibleWithKeypad(string fileType)
        {
            // Extensions are matched exactly, so ".IMG" or ".Img" is rejected for a standard
            // keypad.
            if (CurrentKeypadInfo.IsAdvancedKeypad && fileType == AdvancedKeypadFirmwareExtension)
            {
                return true;
            }
            if (!CurrentKeypadInfo.IsAdvancedKeypad && fileType == ".img")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Releases any previously loaded file, then opens the chosen path and accepts it only if
        /// it parses and its schema matches the current keypad. SelectedLanguageFile always ends up
        /// holding either the language names or the reason no file is loaded.
        /// </summary>
        private void KeypadFileChanged()
        {
            using (new WaitCursor())
            {
                // Remove previous file
                if (_keypadFile != null)
                {
                    // The strings and font parts belong to the handler, so they are dropped
                    // together with it after Cleanup.
                    _keypadFile.Cleanup();
                    _stringsFile = null;
                    _fontFile = null;
                    _keypadFile = null;
                }

                var fn = _selectedKeypadFile;
                // An empty path and a missing file both leave no file loaded; the label shows
                // which case applies.
                if (String.IsNullOrWhiteSpace(fn) || !File.Exists(fn))
                {
                    // No file selected, so just the default values
                    SelectedLanguageFile = String.IsNullOrWhiteSpace(fn)
                        ? SR.NoKeypadFile : SR.KeypadFileNotFound;
                    return;
                }

                // A valid file with this name already exists.
                // Prepare to parse it.
                var handler = new KeypadFileHandler();
                // A file that fails to open is released at once and never assigned, so
                // OnCanProgramKeypadCommand stays false for it.
                if(!handler.Open(fn))
                {
                    SelectedLanguageFile = SR.KeypadFileInvalid;
                    handler.Cleanup();
                    return;
                }

                // The schema is only checked when a keypad is current; with none, the file is
                // accepted and checked again when a keypad is set.
                if(CurrentKeypadInfo != null && handler.StringsFile.SchemaVersion != CurrentKeypadInfo.SupportedSchemaVersion)
                {
                    SelectedLanguageFile = SR.KeypadFileIncompatible;
                    handler.Cleanup();
                    return;
                }

                // All OK!
                _keypadFile = handler;
                _stringsFile = handler.StringsFile;
                _fontFile = handler.FontFile;

                // Update the UI to show this!
                SelectedLanguageFile = String.Format("{0} ({1})",
                _stringsFile.LanguageNameNative, _stringsFile.LanguageNameEnglish);

                //Preset the slot to the standard slot for this language
                UpdateLanguageSlotSelection(_stringsFile.LCID);

                // Logged after the slot preselection so the record reflects the accepted file.
                Log.Info("Keypad file info: Schema={0}, LCID={1}, Version={2}",
                    _stringsFile.SchemaVersion, _stringsFile.LCID, _stringsFile.DatabaseVersion);
            }
        }

        /// <summary>
        /// Asks the device for its string data, converts it into a keypad strings database for the
        /// selected language, slot and version, opens the result and then refreshes the font file.
        /// Returns false after showing a message on any failure, on a missing slot or when the user
        /// cancels an override.
        /// </summary>
        private bool GenerateKeypadFile(IDevice dev)
        {
            var tempPath = Path.GetTempPath();
            // Path.GetTempFileName returns a full path, so Combine keeps it and both files are
            // created in the temp folder.
            var dataFile = Path.Combine(tempPath, Path.GetTempFileName());
            var outputFile = Path.Combine(tempPath, Path.GetTempFileName());
            string langName;

            // Get the chosen slot so we can proceed
            var selSlot = CurrentKeypadInfo.SelectedSlotForProgramming;
            // Nothing is generated without a target slot, since the version and the override
            // warning both depend on it.
            if (selSlot == null)
            {
                MessageDialog.Warning(SR.MustSelectASlot);
                return false;
            }

            // Build all the values we need for the file, allowing for overrides:
            // Is the target slot empty or a custom language slot? These both
            // support any language but the existing languages can only be overridden
            // with the same one. If there's a custom name we use that instead.
            var lcid = (ushort)SelectedLanguage.LCID;
            // A custom name takes precedence over the language's keypad display name, and its
            // content was already checked by the CustomLanguageName setter.
            if (!String.IsNullOrEmpty(CustomLanguageName))
            {
                langName = CustomLanguageName;
            }
            else
            {
                langName = SelectedLanguage.KeypadDisplayName;
            }

            // Reprogramming the same language in a slot increments that slot's version; a
            // different language starts at 1.0.0.0.
            Version ver = (selSlot.LCID == lcid)
                        ? VersionHelpers.IncrementVersion(selSlot.Version)
                        : new Version(1, 0, 0, 0); // keypad firmware 1.4.0.4+ ignores this

            // Only 1.4.0.4 and above report multiple language slots.
            // However, above this version it will check to see whether
            // there is more than one slot containing the language we are about 
            // to program and if so, it will update version numbers on both.
            // Therefore we should precalculate incremented version numbers that
            // will keep the versions unique within the keypad.
            // Note that 100% thorough multi-slot checking is impossible without
            // transferring all the keypad's string information, so we'll handle slot
            // violations caused by mismatches in the version numbers.
            if (CurrentKeypadInfo.FirmwareVersion >= KeypadInfo.FirmwareV01040004)
            {
                // Raises the version above any other slot holding the same language at an equal or
                // higher version, so versions of that language stay unique on the keypad.
                foreach (var licheck in CurrentKeypadInfo.LanguageItems)
                {
                    if ((licheck != selSlot) && (licheck.LCID == lcid) && (licheck.Version >= ver))
                    {
                        ver = VersionHelpers.IncrementVersion(licheck.Version);
                    }
                }
            }

            // Warn that this will override an existing language?
            if (selSlot.InUse && selSlot.LCID != lcid)
            {
                // Overwriting a slot that holds a different language needs confirmation; Cancel,
                // which is also the default, stops the generation.
                if (MessageDialog.Show(string.Format(SR.ConfirmOverideLanguage, selSlot), SR.KeypadToolTitle, MessageBoxButton.OKCancel,
                        MessageBoxImage.Question, MessageBoxResult.Cancel) == MessageBoxResult.Cancel)
                {
                    return false;
                }
            }

            // If there's only one value for schemaVersion in a particular firmware then
            // we don't need to add any logic here, but to future-proof anyway...
            int schemaVersion = CurrentKeypadInfo.SupportedSchemaVersion;

            // We can now go ahead and build the file
            using (new WaitCursor())
            {
                try
                {
                    // Stage one: the device writes its string database data into the temp data
                    // file for the whole drive stack.
                    dev.GenerateFile((GeneratedFileType)FilterId.StringDatabase, DeviceScope.DriveStack, dataFile);
                }
                catch (Exception e)
                {
                    MessageDialog.Error(SR.StringsFileGenerationError + " (stage1)", SR.KeypadToolTitle);
                    Log.Error(e, "Error generating XML data file");
                    return false;
                }

                Log.Info("Generating keypad file for language {0}, locale {1}, version {2}, schema {3}. Output file={4}. Slot={5}",
                    langName, lcid, ver, schemaVersion, outputFile, selSlot.SlotIndex);
                var keypadDbGenerator = new KeypadStrings();
                try
                {
                    // Stage two converts the device data into the keypad database; an exception
                    // here is shown to the user with its message.
                    keypadDbGenerator.GenerateStringDatabase(dataFile, outputFile, langName, lcid, ver, schemaVersion);
                }
                catch (Exception e)
                {
                    MessageDialog.Error(SR.StringsFileGenerationError + Environment.NewLine + e.Message, SR.KeypadToolTitle);
                    Log.Error(e, "Keypad strings DB generator threw an exception");
                    return false;
                }
            }

            // The generated file is opened for the chosen slot and checked before any transfer is
            // allowed.
            _stringsFile = StringsFile.Open(outputFile, selSlot.SlotIndex);
            if (!_stringsFile.IsValid)
            {
                MessageDialog.Error(SR.StringsFileGenerationError, SR.KeypadToolTitle);
                Log.Error("Keypad strings DB generator created a corrupt file!");
                // An invalid generated file is deleted so no temp file is left behind and the
                // programming stops.
                _stringsFile.DeleteLocalFile();
                _stringsFile = null;
                return false;
            }

            // A font file is only added when the keypad's font is older than the bundled one.
            GenerateFontFile();
            return true;
        }

        /// <summary>
        /// Writes the bundled font to a temp file only when the keypad reports an older font
        /// version, for example keypad 1.0 against bundled 1.2. If the keypad is up to date,
        /// _fontFile is left as it is; an invalid generated font is dropped and strings are sent
        /// alone.
        /// </summary>
        private void GenerateFontFile()
        {
            Version ver = VersionHelpers.IntToVersion(Fonts.Version);
            // Check whether we need to generate an updated font file
            if (CurrentKeypadInfo.FontVersion < ver)
            {
                Log.Info("Generating font file as current version of {0} is less than latest of {1}",
                    CurrentKeypadInfo.FontVersion, ver);
                if (_fontFile != null)
                {
                    // The previous font's local file is deleted before the field is replaced just
                    // below.
                    _fontFile.DeleteLocalFile();
                }
                var fontFn = Path.Combine(Path.GetTempPath(), Path.GetTempFileName());
                Fonts.GetFontFile(fontFn);
                _fontFile = new FontFile(fontFn);
                if (!_fontFile.IsValid)
                {
                    Log.Error("Errgh - the given font file does not validate. Ignoring it.");
                    _fontFile.DeleteLocalFile();
                    _fontFile = null;
                }
            }
        }

        private void CreateTransferJobsAndStart()
        {
            if (_stringsFile == null)
            {
                return;
            }

            // Preparing the keypad must succeed before any job is created; otherwise nothing is
            // sent and the files are kept.
            if(!CurrentKeypadInfo.PrepareKeypadForDownload(ViewDevice, null))
            {
                MessageDialog.Warning(SR.ConnectionLost, SR.KeypadToolTitle);
                return;
            }

            var jobs = new List<ITransferJob>();
            // The strings job always comes first; the font job is only added when a font file
            // exists.
            _stringsTransferJob = _stringsFile.CreateTransferJob(ViewDevice, CurrentKeypadInfo.SlotAddress);
            jobs.Add(_stringsTransferJob);
            if (_fontFile != null)
            {
                _fontsTransferJob = _fontFile.CreateTransferJob(ViewDevice, CurrentKeypadInfo.SlotAddress);
                jobs.Add(_fontsTransferJob);
            }

            var transferDlg = new TransferDialog(jobs);
            transferDlg.IgnorePostDownloadTimeout = true;
            TransferActive = true;
            transferDlg.ShowDialogAndStart();

            // Get rid of the string database; we cannot use it any more because it will have changed
            _stringsTransferJob = _fontsTransferJob = null;
            // Generated files are deleted because the keypad's contents and versions have now
            // changed; a loaded keypad file keeps its parts so it can be sent again, and they are
            // released through Cleanup.
            if (_keypadFile == null)
            {
                if (_stringsFile != null)
                {
                    _stringsFile.DeleteLocalFile();
                    _stringsFile = null;
                }
                if (_fontFile != null)
                {
                    _fontFile.DeleteLocalFile();
                    _fontFile = null;
                }
            }

            TransferActive = false;
            // The rescan refreshes slot contents and versions, which the next generation uses to
            // compute versions.
            FindKeypads();
        }


        /// <summary>
        /// Rebuilds Keypads from the fitted-keypads bitmask, querying each fitted keypad over its
        /// own short-lived connection, then selects the current keypad. A value of -1 means the
        /// parameter is read now; the monitor passes the value it has already polled.
        /// </summary>
        private void FindKeypads(int keypadsFitted = -1)
        {
            using (new WaitCursor())
            {
                DetectingKeypads = true;
                _commsLossRefreshRequired = false;
                // Work out whether there is a local and/or remote keypad, and what its capabilities are
                var oldKeypadLoc = CurrentKeypadInfo?.Location ?? KeypadLocation.Local;
                LocalKeypadInfo = null;
                RemoteKeypadInfo = null;
                // The list is cleared before the online check, so an offline device ends with no
                // keypads shown.
                Keypads.Clear();

                var cs = ViewDevice as IConnectionSettingsProvider;
                if (cs == null || ViewDevice.OnlineState != OnlineState.Online)
                {
                    DetectingKeypads = false;
                    return;
                }

                if (keypadsFitted == -1)
                {
                    var cvp = ViewDevice.ValueProvider as ICommsValueProvider;
                    if(cvp == null)
                    {
                        DetectingKeypads = false;
                        return;
                    }
                    var pval = cvp.GetValue(KeypadsFittedMenu, KeypadsFittedParam);
                    // An unreadable parameter counts as 0, which means no keypads are fitted.
                    keypadsFitted = pval.StatusOk ? pval.AsInt : 0;
                }

                // The raw value is stored before masking, because the monitor compares polled
                // values against the unmasked value.
                _currentKeypadFittedValue = keypadsFitted;

                // For these device classifications only the remote bit is kept, so a value of 3
                // becomes 2 and no local keypad is queried.
                if (ViewDevice.Classifier.IsOneOf(256) || (ViewDevice.Classifier.IsOneOf(768) 
                  && !ViewDevice.Classifier.IsOneOf(262)))
                {
                     keypadsFitted &= 0x02;
                }

                //The bitmask indicating which keypads are fitted is 
                //    (2) remote keypad
                //    (1) local keypad
                //stored in bits 1 & 0 respectively.
                bool localFitted = (keypadsFitted & 0x01) != 0;
                bool remoteFitted = (keypadsFitted & 0x02) != 0;


                // The connection manager is resolved from the container each time a detection
                // runs.
                var connMan = Core.IoC.GetInstance<IConnectionManager>();

                if (localFitted)
                {
                    // Connect a connection at scope 32 and initialise the keypad info
                    var localConfig = new ConnectionSettings(cs.Settings, new CommsAddress(cs.Settings.Address, 32))
                    {
                        TargetCommsProtocol = TargetCommsProtocol.ASCII
                    };
                    // The connection starts disabled, is used only by KeypadInfo.Create and is
                    // terminated right after.
                    var c = connMan.GetConnection(localConfig, InitialConnectionState.Disabled, ConnectionOptions.FallbackToNonProtected);
                    LocalKeypadInfo = KeypadInfo.Create(KeypadLocation.Local, c);
                    if(LocalKeypadInfo != null)
                    {
                        Keypads.Add(LocalKeypadInfo);
                    }
                    else
                    {
                        // A fitted keypad that could not be queried is left out, and a retry is
                        // armed for the next Configured state.
                        _commsLossRefreshRequired = true;
                    }
                    c.Terminate();
                }

                if (remoteFitted)
                {
                    // Connect a connection at scope 16 and initialise the keypad info
                    var remoteConfig = new ConnectionSettings(cs.Settings, new CommsAddress(cs.Settings.Address, 16))
                    {
                        TargetCommsProtocol = TargetCommsProtocol.ASCII
                    };
                    var c = connMan.GetConnection(remoteConfig, InitialConnectionState.Disabled, ConnectionOptions.FallbackToNonProtected);
                    RemoteKeypadInfo = KeypadInfo.Create(KeypadLocation.Remote, c);
                    if (RemoteKeypadInfo != null)
                    {
                        Keypads.Add(RemoteKeypadInfo);
                    }
                    else
                    {
                        _commsLossRefreshRequired = true;
                    }
                    c.Terminate();
                }

                // With one keypad found it becomes current; with both or neither, the keypad at
                // the previous location is chosen, so with both found and Remote previously
                // current, Remote is chosen, and with neither the result is null.
                if (LocalKeypadInfo == null && RemoteKeypadInfo != null)
                {
                    CurrentKeypadInfo = RemoteKeypadInfo;
                }
                else if (LocalKeypadInfo != null && RemoteKeypadInfo == null)
                {
                    CurrentKeypadInfo = LocalKeypadInfo;
                }
                else
                {
                    var tmp = (oldKeypadLoc == KeypadLocation.Local) ? LocalKeypadInfo : RemoteKeypadInfo;
                    CurrentKeypadInfo = tmp;
                }
                DetectingKeypads = false;
                // Asks WPF to requery every command's CanExecute, since detection changes which
                // commands are allowed.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Selects the slot to program on the current keypad: the first programmable slot holding
        /// the given language, otherwise the first slot with LCID 0, otherwise the first
        /// programmable slot. If none is found, the existing selection stays.
        /// </summary>
        private void UpdateLanguageSlotSelection(int lcid)
        {
            if (CurrentKeypadInfo == null)
            {
                return;
            }

            // CompareLcid decides what counts as the same language, and the slot must also be
            // programmable.
            var userSelection = CurrentKeypadInfo.LanguageItems.FirstOrDefault(li => 
                li.CompareLcid(lcid) && li.IsProgrammable);

            // If that language is not currently installed, we may default to either a free or custom slot
            if(userSelection == null)
            {
                if (CurrentKeypadInfo != null)
                {
                    // When the language is not installed, a slot with LCID 0 is preferred to
                    // overwriting another language.
                    var freeSlot = CurrentKeypadInfo.LanguageItems.FirstOrDefault(li => li.LCID == 0);
                    if(freeSlot == null)
                    {
                        freeSlot = CurrentKeypadInfo.LanguageItems.FirstOrDefault(li => li.IsProgrammable);
                    }
                    userSelection = freeSlot;
                }
            }
            // Exactly one slot is marked selected, which is what SelectedSlotForProgramming later
            // returns to the programming and erase commands.
            if (userSelection != null)
            {
                foreach (var item in CurrentKeypadInfo.LanguageItems)
                {
                    item.IsSelected = (item == userSelection);
                }
            }
        }

        /// <summary>
        /// Releases temporary files, the monitor and the device handlers before the base class
        /// closes the view; the order follows the ownership rules of _keypadFile.
        /// </summary>
        public override void OnViewClosed()
        {
            // Without a loaded keypad file, any remaining strings or font files were generated and
            // are deleted here.
            if (_keypadFile == null)
            {
                if(_stringsFile != null)
                {
                    _stringsFile.DeleteLocalFile();
                    _stringsFile = null;
                }
                if(_fontFile != null)
                {
                    _fontFile.DeleteLocalFile();
                    _fontFile = null;
                }
            }
            else
            {
                // A loaded file owns its strings and font parts, so its Cleanup releases them.
                _keypadFile.Cleanup();
                _keypadFile = null;
            }
            // Remove the keypad monitor
            ConfigureKeypadMonitor(true);
            // Cleanup device handles
            ViewDevice.OnlineStateChanged -= OnOnlineStateChanged;
            // Unhooking both device events ensures a closed view no longer starts detections.
            ViewDevice.ConfigurationStateChanged -= OnViewDeviceConfigurationStateChanged;

            // The setter skips KeypadFileChanged for null, so clearing here does not reload the
            // file that was just released.
            CurrentKeypadInfo = null;
            Keypads.Clear();
            base.OnViewClosed();
        }

        /// <summary>
        /// Maps the neutral cultures en, fr, es, it and zh to a fixed specific culture; any other
        /// culture is returned unchanged.
        /// </summary>
        private static CultureInfo TransposeNeutralCultureToKnownKeypadCulture(CultureInfo cult)
        {
            switch (cult.TwoLetterISOLanguageName)
            {
                case "en":
                    return CultureInfo.GetCultureInfo("en-GB");
                case "fr":
                    return CultureInfo.GetCultureInfo("fr-FR");
                case "es":
                    return CultureInfo.GetCultureInfo("es-ES");
                case "it":
                    return CultureInfo.GetCultureInfo("it-IT");
                case "zh":
                    return CultureInfo.GetCultureInfo("zh-CN");
                default:
                    return cult;
            }
        }
        #region Commands and Command Methods

        public ICommand SelectKeypadFileCommand
        {
            // Each command is created lazily on first access and then reused, so bindings always
            // see the same instance.
            get { return _selectKeypadLanguageFileCommand ?? (_selectKeypadLanguageFileCommand = new DelegateCommand(OnSelectKeypadLanguageFile)); }
        }

        public ICommand DetectKeypads
        {
            // Disabled while a detection runs; the field name differs from the property name.
            get { return _testCommand ?? (_testCommand = new DelegateCommand(OnDetectKeypads, () => !DetectingKeypads)); }
        }

        public ICommand ProgramKeypadCommand
        {
            // OnCanProgramKeypadCommand is reevaluated when FindKeypads asks WPF to requery
            // commands.
            get { return _programKeypadCommand ?? (_programKeypadCommand = new DelegateCommand(OnProgramKeypadCommand, OnCanProgramKeypadCommand)); }
        }

        public ICommand EraseLanguageCommand
        {
            get { return _eraseLanguageCommand ?? (_eraseLanguageCommand = new DelegateCommand(OnEraseLanguageCommand, OnCanEraseLanguageCommand)); }
        }
        
        public ICommand UpdateFirmwareCommand
        {
            get { return _updateFirmwareCommand ?? (_updateFirmwareCommand = new DelegateCommand(OnUpdateFirmware, OnCanUpdateFirmware)); }
        }

        /// <summary>
        /// True only when the reference selector parameter exists, reads with an OK status and
        /// holds 4 or 6; a missing or unreadable parameter gives false.
        /// </summary>
        public bool InKeypadMode
        {
            get
            {
                // The null-conditional operator gives an empty nullable when the device has no
                // such parameter.
                var param = ViewDevice.Parameter(RefSelectorParam)?.GetValue();
                if(param.HasValue)
                {
                    var val = param.GetValueOrDefault();
                    if(val.StatusOk)
                    {
                        return val.Value == 4 || val.Value ==6;
                    }
                }
                return false;
            }
        }

        #endregion
    }
}
