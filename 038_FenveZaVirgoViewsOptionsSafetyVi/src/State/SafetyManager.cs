using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.General;
using FenveZa.CommsServer;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.DeviceSupport;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Raw;
using FenveZa.Parameters.Values;
using FenveZa.Services.UI.Workspace;
using FenveZa.Services.UI.Views;
using FenveZa.Slots;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Virgo.Views.Options.SafetyUtilities;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Enums;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Main;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Results;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Wrappers;
using FenveZa.Virgo.Views.Options.SafetyViews.Communications;
using FenveZa.Virgo.Views.Options.SafetyViews.CommandMessages;
using FenveZa.Virgo.Views.Options.SafetyViews.CommandMessages.FileCommandMessages;
using FenveZa.Virgo.Views.Options.SafetyViews.CommandMessages.MenuCommandMessages;
using FenveZa.Virgo.Views.Options.SafetyViews.CommandMessages.TunnelCommandMessages;
using FenveZa.Virgo.Views.Options.SafetyViews.Documents;
using FenveZa.Virgo.Views.Options.SafetyViews.Extensions;
using FenveZa.Virgo.Views.Options.SafetyViews.Functions;
using FenveZa.Virgo.Views.Options.SafetyViews.ParameterFiles;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Security;
using FenveZa.Virgo.Views.Options.SafetyViews.Commands;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.Utils;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.UserUnits;
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using CommandManager = System.Windows.Input.CommandManager;
using System.Windows.Threading;
using Application = System.Windows.Application;

namespace FenveZa.Virgo.Views.Options.SafetyViews.State
{
    /// <summary>
    /// Responsible for managing the state and various parameters of a Safety option safety module.
    /// </summary>
    internal class SafetyManager : IDisposable
    {
        #region Static Fields

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private static readonly TimeSpan SessionTimeout = new TimeSpan(0, 30, 0);

        #endregion

        #region Fields

        /// <summary>
        /// Indicates whether the safety module is currently logged in.
        /// </summary>
        private bool _isLoggedIn;

        /// <summary>
        /// Indicates whether comms were lost with the drive since last update.
        /// </summary>
        private bool _commsLost;

        /// <summary>
        /// The task which refreshes the offline configuration CRC value.
        /// </summary>
        private Task _refreshOfflineCrcTask;

        /// <summary>
        /// The safety manager session timer.
        /// </summary>
        private DispatcherTimer _sessionTimer;

        /// <summary>
        /// The drive login status <see cref="IParameter"/>, for example for option 1 this would be Safety01.LogInStatus.
        /// </summary>
        private readonly IParameter _loginStatusParameter;

        /// <summary>
        /// The slot folder manager for this Safety Manager.
        /// </summary>
        private readonly SlotFolderManager _slotFolderManager;

        /// <summary>
        /// The amount of time in seconds to allow for some commands to complete.
        /// </summary>
        const int PollingTimeLimit = 5;

        /// <summary>
        /// The current safety mode.
        /// </summary>
        private SafetyMode _safetyMode;

        /// <summary>
        /// The current safety state.
        /// </summary>
        private SafetyState _safetyState;

        /// <summary>
        /// Indicates whether the module is reporting an alarm.
        /// </summary>
        private bool _isModuleInAlarm;

        /// <summary>
        /// The offline configuration signature.
        /// </summary>
        private ulong _offlineConfigurationSignature;

        /// <summary>
        /// The online configuration signature, null until it has been read.
        /// </summary>
        private ulong? _onlineConfigurationSignature;

        /// <summary>
        /// Indicates whether the offline signature is currently being calculated.
        /// </summary>
        private bool _refreshingOfflineSignature;

        /// <summary>
        /// Indicates whether the verification checks have already run.
        /// </summary>
        private bool _isVerified;

        /// <summary>
        /// Indicates whether an upload took place while going online.
        /// </summary>
        private bool UploadDuringOnlineTransition;

        #endregion

        #region Private Auto-Properties

        /// <summary>
        /// Auto-property for <see cref="IProjectManager"/>, imported in the constructor.
        /// </summary>
        [Import] private IProjectManager ProjectManager { get; set; }

        /// <summary>
        /// The ReadOnlyCollection that hold the acceptable result for a command.
        /// </summary>
        private ReadOnlyCollection<CommandMessageResult> ExpectedResponses = 
            new ReadOnlyCollection<CommandMessageResult>(
                new List<CommandMessageResult> { CommandMessageResult.StopRequested
                                                 , CommandMessageResult.Success
                                                 , CommandMessageResult.ResetRequested
                                                 , CommandMessageResult.ResetSuccess
                                                 , CommandMessageResult.IdentityFail});

        /// <summary>
        /// The internal backup filename.
        /// </summary>
        internal readonly string BackupFilename = "setup.mis";

        /// <summary>
        /// The imported command manager.
        /// </summary>
        [Import] private Lazy<ICommandManager> _commandManager;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        internal SafetyManager(IOption safetyOption)
        {
            Requires.NotNull(safetyOption, nameof(safetyOption));
            Requires.NotNull(safetyOption.ParentDrive, $"{nameof(safetyOption)}.ParentDrive");

            // Going online later copies the offline values onto the online option. Constructing
            // while online skips that first transition.
            if (safetyOption.IsOnline)
            {
                Logger.Warn("Safety Manager constructed online. This may cause issue with offline view model being preserved");
            }

            // Imports must be satisfied before _commandManager or ProjectManager are used.
            IoC.SatisfyImports(this);
            
            this.SafetyOption = safetyOption;
            this.ParentDrive = this.SafetyOption.ParentDrive;

            IMenu setupMenu = this.SafetyOption.FindOptionSetupMenu();
            if (setupMenu != null)
            {
                SetupMenuManager = new SetupMenuManager(setupMenu);

                // Loading the login status parameter
                this._loginStatusParameter = setupMenu.Parameter("LogInStatus");

                if(this._loginStatusParameter != null)
                {
                    this._loginStatusParameter.PropertyChanged += OnLoginStatusParameter_PropertyChanged;
                }
                else
                {
                    Logger.Error("SafetyManager, parameter LogInStatus not found");
                }

                if (this.SetupMenuManager.SafetyModeParameter != null)
                {
                    this.SetupMenuManager.SafetyModeParameter.PropertyChanged += SafetyModeParameter_PropertyChanged;
                }

                if (this.SetupMenuManager.SafetyStateParameter != null)
                {
                    this.SetupMenuManager.SafetyStateParameter.PropertyChanged += SafetyStateParameter_PropertyChanged;
                }

                if (this.SetupMenuManager.LastFaultParameter != null)
                {
                    this.SetupMenuManager.LastFaultParameter.PropertyChanged += AlarmOrFaultParameterPropertyChanged;
                }

                if (this.SetupMenuManager.LastAlarmParameter != null)
                {
                    this.SetupMenuManager.LastAlarmParameter.PropertyChanged += AlarmOrFaultParameterPropertyChanged;
                }

                if (this.SetupMenuManager.AlarmParameter != null)
                {
                    this.SetupMenuManager.AlarmParameter.PropertyChanged += ModuleAlarmParameterChanged;
                }

                foreach (IParameter param in this.SetupMenuManager.ConfigSignatureParameters)
                {
                    param.PropertyChanged += OnSignatureParameter_PropertyChanged;
                }
            }

            // If the safety DLL cannot be found or loaded, construction stops here. Comms, the
            // file managers and the login manager stay null, the online-state handlers are not
            // attached, and Verify does not run.
            string component = DeviceSupportProvider.ResourceProvider.FindResources(this.SafetyOption, "Safety.*\\.dll")?.FirstOrDefault();
            var dllStream = component == null ? null : DeviceSupportProvider.ResourceProvider.GetResource(this.SafetyOption, component) as FileStream;
            if (dllStream == null)
            {
                Logger.Error("Unable to load safety DLL");
                return;
            }

            string libGccFile = string.Empty;
            var libGccResource = DeviceSupportProvider.ResourceProvider.FindResources(this.SafetyOption, "libgcc.*\\.dll")?.FirstOrDefault();
            if (!string.IsNullOrEmpty(libGccResource))
            {
                libGccFile = (DeviceSupportProvider.ResourceProvider.GetResource(this.SafetyOption, libGccResource) as FileStream)?.Name;
            }

            SafetyComponent = SafetyComponent.GetInstance(libGccFile, dllStream.Name);
            if (SafetyComponent == null)
            {
                Logger.Error("Failed to load safety DLL");
                return;
            }

            this.Comms = new SafeComms(this.SafetyComponent);

            this._slotFolderManager = new SlotFolderManager(this.SafetyOption);

            this.LoginSettingsManager = new LoginSettingsManager(this.SafetyComponent, this._slotFolderManager);

            // The backup file is created and filled only when it is absent. An existing file is
            // left as it is.
            FileInfo backupFileInfo = FindBackupFile(false);
            if (backupFileInfo == null || !backupFileInfo.Exists)
            {
                if (this.SaveToBackupFile() != ParameterFileStatus.Success)
                {
                    Logger.Error("Backup file could not be generated");
                }
            }

            // The current state is applied before subscribing, so an option that is already online
            // is brought online here. ParameterFileManager and SignoffFileManager do not exist yet
            // at that point.
            this.SetOnlineState(this.SafetyOption.OnlineState);
            this.SafetyOption.OnlineStateChanged += OnSafetyOption_OnlineStateChanged;
            this.ParentDrive.ConfigurationStateChanged += ParentDriveOnConfigurationStateChanged;

            this.ParameterFileManager = new ParameterFileManager(this._slotFolderManager);
            
            this.SignoffFileManager = new SignoffFileManager(this._slotFolderManager);
            
            // This runs the startup checks once. Each check may show a message dialog during
            // construction.
            this.Verify();
        }

        /// <summary>
        /// Runs the verify and stores the flag so it doesn't re-run.
        /// </summary>
        private void Verify()
        {
            // The flag makes every check run at most once per manager, however many times Verify
            // is called.
            if (!this._isVerified)
            {
                AreDatabasesSynced = this.ExecuteDatabaseIntegrityCheck();
                VerifyParameterValuesAgainstMinMax();
                VerifyProjectCRC();
                this.VerifyUserUnitConfigurationIntegrity();
                this.VerifyModuleVersionSupport();
                this._isVerified = true;
            }
        }


        #region Event Handlers and Raisers

        /// <summary>
        /// Occurs when the value of a property changes.
        /// </summary>
        public event EventHandler ModeChanged;

        /// <summary>
        /// Occurs when the value of a property changes.
        /// </summary>
        public event EventHandler StateChanged;

        /// <summary>
        /// Occurs when the value of the 'IsModuleInAlarm' property changes.
        /// </summary>
        public event EventHandler AlarmStateChanged;

        /// <summary>
        /// Occurs when the Safety configuration has changed.
        /// </summary>
        public event EventHandler SafetyConfigurationChanged;

        /// <summary>
        /// Occurs when the online or offline configuration signatures change.
        /// </summary>
        public event EventHandler ConfigurationSignatureChanged;

        /// <summary>
        /// Occurs when the device has finished verifying the offline configuration.
        /// </summary>
        public event EventHandler VerificationStateChanged;

        /// <summary>
        /// Handles the changing of the safety mode parameter and fires the <see cref="ModeChanged"/> event.
        /// </summary>
        private void SafetyModeParameter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IParameter.Value))
            {
                PValue value = this.SetupMenuManager.SafetyModeParameter.Value;

                // Values without OK status are ignored, so the last good mode is kept.
                if (value.StatusOk)
                {
                    this.SafetyMode = (SafetyMode)(int)value.Value;
                }
            }
        }

        /// <summary>
        /// Handles the changing of the safety state parameter and fires the <see cref="StateChanged"/> event.
        /// </summary>
        private void SafetyStateParameter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IParameter.Value))
            {
                PValue value = this.SetupMenuManager.SafetyStateParameter.Value;

                if (value.StatusOk)
                {
                    this.SafetyState = (SafetyState)(int)value.Value;
                }
            }
        }

        /// <summary>
        /// Handles the property change event for the <see cref="SetupMenuManager.LastFaultParameter"/> and <see cref="SetupMenuManager.LastAlarmParameter"/>.
        /// </summary>
        private void AlarmOrFaultParameterPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IParameter.Value))
            {
                // Both codes are re-read whichever parameter changed. A missing parameter gives
                // PValue.Unknown.
                this.LastAlarmCode = this.SetupMenuManager.LastAlarmParameter?.Value ?? PValue.Unknown;
                this.LastFaultCode = this.SetupMenuManager.LastFaultParameter?.Value ?? PValue.Unknown;
            }
        }

        /// <summary>
        /// Handles the changing of the alarm state parameter and fire the alarm state changed event.
        /// </summary>
        private void ModuleAlarmParameterChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IParameter.Value))
            {
                var value = this.SetupMenuManager.AlarmParameter.Value;
                if (value.StatusOk)
                {
                    // Only the value 2 counts as in alarm. Any other OK value clears the alarm.
                    this.IsModuleInAlarm = value.AsInt == 2;
                }
            }
        }

        /// <summary>
        /// Handles parent drive configuration state change events, in order to refresh the online CRC when needed.
        /// Also uploads project CRC to drive after offline configuration has been updated (this can create the CRC value in the first place).
        /// </summary>
        /// <param name="configurationState">The configuration state.</param>
        private void ParentDriveOnConfigurationStateChanged(ConfigurationState configurationState)
        {
            if (!this.IsOnline)
            {
                return;
            }

            // _commsLost is only cleared by Offline(). After a reset, every later Upgrading
            // therefore re-reads the online signature.
            switch (configurationState)
            {
                case ConfigurationState.Resetting:
                    _commsLost = true;
                    break;

                case ConfigurationState.Uploading:
                    this.UploadDuringOnlineTransition = true;
                    break;

                case ConfigurationState.Upgrading:
                    // The offline signature is recalculated once per upload seen while online, and
                    // only when the option has a value provider.
                    if (this.UploadDuringOnlineTransition && this.SafetyOption.ValueProvider != null)
                    {
                        Logger.Debug("Refreshing offline CRC after upload during online transition");
                        this.RefreshOfflineConfigurationSignature();

                        this.UploadDuringOnlineTransition = false;
                    }

                    if (_commsLost)
                    {
                        Logger.Debug("Refreshing online CRC after comms loss");
                        this.RefreshOnlineConfigurationChecksum();
                    }
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Creates and initialises a setup view model for the safety option.
        /// </summary>
        /// <returns>The initialised setup view model.</returns>
        public SetupMainViewModel GetSetupViewModel()
        {
            var viewModel = new SetupMainViewModel(this.SafetyOption);
            viewModel.Initialise();
            return viewModel;
        }

        /// <summary>
        /// Reads the safety mode and safety state parameters from the module when online.
        /// </summary>
        public void RefreshModeAndState()
        {
            if (this.IsOnline)
            {
                this.SetupMenuManager.SafetyModeParameter.GetValue();
                this.SetupMenuManager.SafetyStateParameter.GetValue();
            }
        }

        #region Properties

        /// <summary>
        /// Gets the <see cref="IOption"/> that owns this instance of <see cref="SafetyManager"/>.
        /// </summary>
        public IOption SafetyOption { get; private set; }

        /// <summary>
        /// Gets the <see cref="IDrive"/> that owns the <see cref="SafetyOption"/>.
        /// </summary>
        public IDrive ParentDrive { get; private set; }

        /// <summary>
        /// Gets the instance of Safe comms being managed by this safety manager.
        /// </summary>
        public ISafeComms Comms { get; private set; }

        /// <summary>
        /// Gets the manager for the login settings file.
        /// </summary>
        public LoginSettingsManager LoginSettingsManager { get; private set; }

        /// <summary>
        /// Gets the manager for reading and writing a parameter file.
        /// </summary>
        public ParameterFileManager ParameterFileManager { get; private set; }

        /// <summary>
        /// Gets the manager for reading and writing a signoff file.
        /// </summary>
        public SignoffFileManager SignoffFileManager { get; private set; }

        /// <summary>
        /// Gets the manager for reading and writing menu commands for the specific safety option.
        /// </summary>
        internal SetupMenuManager SetupMenuManager { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the <see cref="SafetyOption"/> is online.
        /// </summary>
        public bool IsOnline => this.SafetyOption.IsOnline;

        /// <summary>
        /// Gets a value indicating whether the offline instance of the <see cref="SafetyOption"/> has been identified.
        /// </summary>
        public bool? IsIdentified { get; private set; } = null;

        /// <summary>
        /// Gets a value indicating whether or not the module meets the minimum version requirement: its database is at
        /// least the oldest version these views support (<see cref="DatabaseVersion"/>).
        /// </summary>
        public bool MinimumVersionIsSatisfied => this.SafetyOption != null && this.SafetyOption.Classifier.Version.Value >= (int)DatabaseVersion.v1_4;

        /// <summary>
        /// Gets a flag determining whether or not the FSoE module factory reset requires a power cycle to be carried out.
        /// Root cause of ticket #73971. 
        /// </summary>
        public bool FactoryResetRequiresPowerCycle => this.SafetyOption != null && this.SafetyOption.Classifier.Version.Value < 1060000;

        /// <summary>
        /// Gets a flag indicating whether a project is currently logged into the module.
        /// Includes check for drive being offline.
        /// Note that the module can be logged in if the PC is offline, but this won't count.
        /// </summary>
        public bool IsProjectLoggedIn
        {
            get => this._isLoggedIn;
            private set
            {
                if (this._isLoggedIn != value)
                {
                    Logger.Trace("Setting IsLoggedIn to {0}", value);
                    this._isLoggedIn = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a the module is currently logged into with the ISafeComms instance.
        /// </summary>
        public bool IsModuleLoggedIn { get; set; }

        /// <summary>
        /// Gets the Lid wrapper stored on the login settings manager.
        /// </summary>
        internal LidWrapper LidWrapper
        {
            get
            {
                return this.LoginSettingsManager.LidWrapper;
            }
        }

        /// <summary>
        /// Gets the SafetyComponent dll
        /// </summary>
        internal SafetyComponent SafetyComponent { get; private set; }

        /// <summary>
        /// Gets or sets the current safety mode detected.
        /// </summary>
        public SafetyMode SafetyMode
        {
            get
            {
                return this._safetyMode;
            }
            private set
            {
                if (this._safetyMode != value)
                {
                    this._safetyMode = value;
                    this.ModeChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the current safety state detected.
        /// </summary>
        public SafetyState SafetyState
        {
            get
            {
                return this._safetyState;
            }
            private set
            {
                if (this._safetyState != value)
                {
                    this._safetyState = value;
                    this.StateChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance of <see cref="SafetyManager"/>
        /// is reporting an instance alarm, not an option alarm.
        /// </summary>
        public bool IsModuleInAlarm
        {
            get
            {
                return this._isModuleInAlarm;
            }
            set
            {
                if (value == this._isModuleInAlarm)
                {
                    return;
                }

                this._isModuleInAlarm = value;
                this.AlarmStateChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the current fault code detected, default returns Unknown.
        /// </summary>
        public PValue LastFaultCode { get; set; }

        /// <summary>
        /// Gets or sets the current alarm code detected, default returns Unknown.
        /// </summary>
        public PValue LastAlarmCode { get; set; }

        /// <summary>
        /// Gets a value indicating whether comms is active with the safety module
        /// and in the correct safety mode and state to warrant IO and monitoring comms.
        /// Also returns false if online state is NA.
        /// </summary>
        public bool ModuleCommsActive
        {
            get
            {
                return this.IsOnline
                       && this._safetyMode != SafetyMode.Operating
                       && this._safetyState != SafetyState.TestingWithCommsOff;
            }
        }

        /// <summary>
        /// Gets a value indicating whether comms is active with the safety module
        /// and in the correct safety mode and state to verify a configuration before operating.
        /// </summary>
        public bool IsOperatingOrTesting
        {
            get
            {
                return this.IsOnline
                       && (this._safetyState == SafetyState.Executing
                       || this._safetyState == SafetyState.TestingWithCommsOn
                       || this._safetyState == SafetyState.TestingWithCommsOff);
            }
        }

        /// <summary>
        /// Gets or sets the configuration signature from the offline option,
        /// or generates them based on the drive upon get if it is empty.
        /// </summary>
        public ulong OfflineConfigurationSignature
        {
            get
            {
                // Zero means "not yet calculated". A read in that state starts a background
                // refresh and still returns 0, and the real value arrives later through the
                // setter.
                if (this._offlineConfigurationSignature == 0)
                {
                    this.RefreshOfflineConfigurationSignatureAsync();
                }

                return this._offlineConfigurationSignature;
            }

            set
            {
                if (this._offlineConfigurationSignature != value)
                {
                    Logger.Trace($"Changing offline configuration signature from {this._offlineConfigurationSignature} to {value}");
                    this._offlineConfigurationSignature = value;
                    this.SafetyOption.SetProperty(ConfigSignaturePropertyName, this.OfflineConfigurationSignature.ToString(), true);
                    // The configuration counts as matched only while online and with both
                    // signatures equal. A null online signature never matches.
                    this.IsConfigurationMatched = this.IsOnline && this._onlineConfigurationSignature == this._offlineConfigurationSignature;

                    this.ConfigurationSignatureChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the configuration signature from the online module,
        /// or waits until reset is complete and then generates them upon get if it is empty.
        /// </summary>
        public ulong OnlineConfigurationSignature
        {
            get
            {
                // Offline always reads as 0, and nothing is cached.
                if (!this.IsOnline)
                {
                    return 0;
                }

                // The first read while online fetches the signature synchronously from the drive.
                // If the read fails, the result is 0.
                if (this._onlineConfigurationSignature == null)
                {
                    this.RefreshOnlineConfigurationChecksum();
                }

                return this._onlineConfigurationSignature ?? 0;
            }

            set
            {
                if (this._onlineConfigurationSignature != value)
                {
                    Logger.Trace($"Changing online configuration signature from {this._onlineConfigurationSignature} to {value}");
                    this._onlineConfigurationSignature = value;
                    this.IsConfigurationMatched = this.IsOnline && this._onlineConfigurationSignature == this._offlineConfigurationSignature;
                    // This requeries WPF command CanExecute state, because commands depend on the
                    // match flag.
                    CommandManager.InvalidateRequerySuggested();

                    this.ConfigurationSignatureChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the safety module has a valid configuration loaded.
        /// </summary>
        public bool ModuleHasConfiguration => this.IsOnline && (this.IsIdentified ?? false) && this.OnlineConfigurationSignature != 0;

        /// <summary>
        /// Gets a value indicating whether the configuration signatures match.
        /// </summary>
        public bool IsConfigurationMatched { get; private set; }

        /// <summary>
        /// Gets a value indicating whether integrity database and SAFE dll databases are aligned.
        /// </summary>
        public bool AreDatabasesSynced { get; private set; }

        /// <summary>
        /// Gets the safety setup menu for this safety module.
        /// </summary>
        public IMenu SetupMenu => this.SetupMenuManager.SetupMenu;

        /// <summary>
        /// Gets or sets a flag which denotes whether or not an upload is waiting to be executed.
        /// </summary>
        public bool IsUploadPending { get; set; }

        /// <summary>
        /// Checks whether the differences between the backup file and the safety option is equal or not.
        /// </summary>
        public bool BackupFileLoadRequired()
        {
            try
            {
                // A pending upload suppresses loading from the backup.
                if (this.IsUploadPending)
                {
                    return false;
                }

                var backupFile = this.FindBackupFile();
                // A missing or unreadable backup always counts as requiring a load.
                if (backupFile == null)
                {
                    return true;
                }

                var parameterFile = new ParameterFile();
                if (parameterFile.Load(backupFile.FullName) != ParameterFileStatus.Success)
                {
                    return true;
                }

                // Only writeable parameters are compared, and they are compared by position. The
                // same parameters in a different order hash differently.
                var parameterArrayFromSafetyOption = SafetyOption.Parameters.Where(p => p.Writeable)
                                            .Select(p => p.Value.AsLong).ToArray();

                var parameterArrayFromFile = parameterFile.Parameters.Select(p => p.Value.AsLong).ToArray();

                if (parameterArrayFromSafetyOption.Length != parameterArrayFromFile.Length)
                {
                    return true;
                }

                // Each value takes 8 bytes, so 100 parameters give 800 bytes to hash.
                var option1HashBytes = new byte[parameterArrayFromSafetyOption.Length * 8];
                var backupHashBytes = new byte[parameterArrayFromFile.Length * 8];

                Buffer.BlockCopy(parameterArrayFromSafetyOption, 0, backupHashBytes, 0, backupHashBytes.Length);
                Buffer.BlockCopy(parameterArrayFromFile, 0, option1HashBytes, 0, option1HashBytes.Length);

                var option1Hash = new System.Security.Cryptography.MD5CryptoServiceProvider()
                    .ComputeHash(backupHashBytes);
                var backupHash = new System.Security.Cryptography.MD5CryptoServiceProvider()
                    .ComputeHash(option1HashBytes);

                return !this.CompareParameterArrayHashes(option1Hash, backupHash);
            }
            catch (Exception ex)
            {
                Logger.Error("Error while attempting to determine whether backup file {0} should be loaded", BackupFilename);
                throw ex;
            }
        }

        /// <summary>
        /// Tests whether a backup file of the device exists on the file system.
        /// </summary>
        /// <param name="createFile">Create the file if it does not exist.</param>
        /// <returns>A <see cref="FileInfo"/> which represents the backup file location.</returns>
        public FileInfo FindBackupFile(bool createFile = true)
        {
            FileInfo result = this._slotFolderManager.GetFileInfo(this.BackupFilename);
            // A missing file is created only when createFile is true. A zero-length file is always
            // deleted and recreated, even when createFile is false.
            if (result == null || !result.Exists)
            {
                if (createFile)
                {
                    return this.CreateBackupFile();
                }
            }
            else if (result.Length == 0)
            {
                this._slotFolderManager.RemoveFile(this.BackupFilename);
                return this.CreateBackupFile();
            }

            return result;
        }

        /// <summary>
        /// Saves current safety module parameters to a backup file.
        /// </summary>
        /// <remarks>
        /// This creates the backup file if it does not exist yet.
        /// </remarks>
        /// <returns></returns>
        public ParameterFileStatus SaveToBackupFile(List<ISafetyParameter> parameters = null)
        {
            FileInfo backupFileInfo = this.FindBackupFile();
            if (backupFileInfo != null)
            {
                return SaveToParameterFile(backupFileInfo.FullName, parameters);
            }

            return ParameterFileStatus.FileNotFound;
        }

        /// <summary>
        /// Loads safety option parameters from backup file.
        /// </summary>
        public ParameterFileStatus LoadFromBackupFile()
        {
            try
            {
                FileInfo backupFileInfo = FindBackupFile(true);
                if (backupFileInfo == null)
                {
                    return ParameterFileStatus.FileNotFound;
                }

                var pFile = new ParameterFile();
                ParameterFileStatus status = pFile.Load(backupFileInfo.FullName);
                if (status == ParameterFileStatus.Success)
                {
                    foreach (IParameter fileParam in pFile.Parameters)
                    {
                        // Parameters are matched by menu and parameter number. Only writeable ones
                        // whose value differs are written, so unchanged values raise no change
                        // events.
                        IParameter cached = SafetyOption.Parameters.FirstOrDefault(p => p.MenuNumber == fileParam.MenuNumber && p.Number == fileParam.Number);
                        if (cached != null && cached.Writeable && cached.Value != fileParam.Value)
                        {
                            cached.Value = fileParam.Value;
                        }
                    }
                }

                return status;
            }
            catch (Exception ex)
            {
                Logger.Error("Unable to load differences from backup file {0}", this.BackupFilename);
                throw ex;
            }
        }

        /// <summary>
        /// Perform an identification request.
        /// </summary>
        /// <returns></returns>
        public CommandMessageResult ShowIdentity()
        {
            Logger.Info("Showing identity");
            var commandRequest = new FileCommandRequest(LidWrapper, "/safety/lid", false);
            // The identity file transfer gets 5000 ms per try.
            FileCommandResponse response = this.ProcessRequest(commandRequest, 5000);

            // Update IsIdentified state based on response
            this.UpdateState(response.MessageResult);

            CommandMessageResult result = response.MessageResult;

            Logger.Debug("Identity file download result: {0}", result);
            return result;
        }

        /// <summary>
        /// Verifies the option is identified by sending LID + (RND ^ CID) via black channel
        /// </summary>
        /// <returns> Returns <see cref="CommandMessageResult.Success"/> if identified, <see cref="CommandMessageResult.NotIdentified"/> for a failed identification or <see cref="CommandMessageResult.NotValidDrive"/> if the option cannot be identified. </returns>
        public CommandMessageResult VerifyIdentity(uint roundTripCode)
        {
            Logger.Info("Verifying identity code");
            TunnelCommandRequest request = TunnelCommandRequest.CreateBlackChannel(this.SafetyComponent, TunnelCommandCode.VerifyIdentity, this.LidWrapper, roundTripCode);

            if (request == null)
            {
                Logger.Warn("VerifyIdentity: Failed to create black channel");
                return CommandMessageResult.BlackChannelCommandError;
            }

            TunnelCommandResponse response = this.ProcessRequest(request);
            this.UpdateState(response.MessageResult);

            CommandMessageResult result = response.MessageResult;
            Logger.Info($"VerifyIdentity result={result}");

            if (result == CommandMessageResult.Success)
            {
                // On successful identification, a login follows immediately.
                this.IsIdentified = true;
                this.Login();
            }

            return result;
        }

        /// <summary>
        /// Reopens the session if the module was not identified.
        /// </summary>
        public void TidySessionAfterIdentify()
        {
            // The session is stopped unless IsIdentified is exactly true, so both false and null
            // close it.
            if (this.IsIdentified != true)
            {
                this.StopSession(this.LidWrapper);
            }
        }

        /// <summary>
        /// Updates the login settings file on the slot memory.
        /// </summary>
        public bool UpdateLoginSettings(LoginCreatorViewModel loginCreator)
        {
            LoginSettings loginSettings = loginCreator.CreateLoginSettings(this.SafetyComponent);

            bool result = loginSettings != null;

            if (loginSettings != null)
            {
                // Updates the lid wrapper and username.
                this.LoginSettingsManager.LoginSettings = loginSettings;

                // Reload the comms with the new lid wrapper
                this.Comms?.SetLid(this.LidWrapper);
            }

            return result;
        }

        /// <summary>
        /// Opens a session for the passed Lid wrapper if there are no errors.
        /// </summary>
        /// <param name="lidWrapper"></param>
        public bool StartSession(LidWrapper lidWrapper)
        {
            if (lidWrapper != null)
            {
                SessionControlResult result = this.SafetyComponent.SessionControl(lidWrapper, true);
                if (result == SessionControlResult.NoErrors)
                {
                    // The timer is created once and reused. Every successful session start
                    // restarts the 30-minute countdown.
                    if (this._sessionTimer == null)
                    {
                        this._sessionTimer = new DispatcherTimer();
                        this._sessionTimer.Interval = SafetyManager.SessionTimeout;
                        this._sessionTimer.Tick += this.OnSessionTimeout;
                    }
                    
                    this._sessionTimer.Start();
                }
                else
                {
                    Logger.Warn("StartSession error: {0}", result);
                }

                return result == SessionControlResult.NoErrors;
            }

            return false;
        }

        /// <summary>
        /// Closes the current session for the <paramref name="lidWrapper"/> if not null.
        /// </summary>
        /// <param name="lidWrapper"></param>
        public void StopSession(LidWrapper lidWrapper)
        {
            if (lidWrapper != null)
            {
                this._sessionTimer?.Stop();
                SessionControlResult result = this.SafetyComponent.SessionControl(lidWrapper, false);
                Logger.Info("StopSession: {0}", result);
            }

            // The login flags are cleared even when lidWrapper is null and no session is closed.
            this.IsProjectLoggedIn = false;
            this.IsModuleLoggedIn = false;
        }

        /// <summary>
        /// Attempts to locally authenticate and login, returns status.
        /// </summary>
        /// <param name="loginInputter">The login inputter viewmodel to extract the username and password from.</param>
        /// <returns>True if successful</returns>
        public bool AuthenticateLocally(LoginInputterViewModel loginInputter)
        {
            if (loginInputter == null)
            {
                return false;
            }

            return loginInputter.AuthenticateLocally(this.SafetyComponent, this.LidWrapper);
        }

        /// <summary>
        /// Sends the login tunnel command to the drive, or if offline sets IsProjectLoggedIn.
        /// </summary>
        public CommandMessageResult Login(bool projectOnly = false)
        {
            // Both flags are cleared first, so any failure leaves the manager logged out.
            this.IsModuleLoggedIn = false;
            this.IsProjectLoggedIn = false;

            CommandMessageResult result;

            // The session must open before anything else. A failed session is reported as
            // IncorrectSessionId even when offline.
            if (!this.StartSession(this.LidWrapper))
            {
                result = CommandMessageResult.IncorrectSessionId;

                Logger.Warn("Login: Failed login {0}", result);
            }
            else if (this.ParentDrive.IsOnline && !projectOnly)
            {
                TunnelCommandRequest request = TunnelCommandRequest.CreateBlackChannel(this.SafetyComponent, TunnelCommandCode.Login, this.LidWrapper, 0);

                if (request == null)
                {
                    Logger.Warn("Login: Failed to create black channel");
                    return CommandMessageResult.BlackChannelCommandError;
                }

                // session is false because the session was already opened above.
                TunnelCommandResponse response = this.ProcessRequest(request, false);
                this.UpdateState(response.MessageResult);

                result = response.MessageResult;
                if (result == CommandMessageResult.Success)
                {
                    this.IsModuleLoggedIn = true;
                    this.IsProjectLoggedIn = true;
                }

                Logger.Info("Login status: {0}", result);
                this.RefreshModeAndState();
            }
            else
            {
                result = CommandMessageResult.Success;
                this.IsProjectLoggedIn = true;
            }

            return result;
        }

        /// <summary>
        /// Completes the procedure for changing the login, saves the login details and back up the login settings on the drive.
        /// </summary>
        /// <param name="newLidWrapper">The new <see cref="LidWrapper"/>.</param>
        /// <param name="newUsername">The new username, corresponding to the <paramref name="newLidWrapper"/>.</param>
        public void CompleteChangeLogin(LidWrapper newLidWrapper, string newUsername)
        {
            var newLoginSettings = new LoginSettings(newLidWrapper, newUsername);
            // The new settings are saved before the project is marked logged out and comms switch
            // to the new lid.
            this.LoginSettingsManager.LoginSettings = newLoginSettings;
            this.LoginSettingsManager.Save();
            this.IsProjectLoggedIn = false;
            this.Comms.SetLid(newLidWrapper);
        }

        /// <summary>
        /// Sends the logout tunnel command to the drive, or if offline does nothing.
        /// </summary>
        public CommandMessageResult Logout()
        {
            CommandMessageResult messageResult;

            // A logout command is sent only when the drive is online and the module is logged in.
            // Otherwise the result is LogoutHandled without any comms.
            if (this.ParentDrive.IsOnline && this.IsModuleLoggedIn)
            {
                messageResult = this.OnlineLogout();
            }
            else
            {
                messageResult = CommandMessageResult.LogoutHandled;
            }

            Logger.Info("Logout: {0}", messageResult);

            // The session is always stopped, whether or not the module accepted the logout.
            this.StopSession(this.LidWrapper);

            return messageResult;
        }

        /// <summary>
        /// Sets the safety module to operate state by attempting login and sending IdleToOperation tunnel command.
        /// </summary>
        public CommandMessageResult SetToOperationMode()
        {
            if (!this.IsOnline)
            {
                return CommandMessageResult.Offline;
            }
            
            // The ToOperation request and its session use this copy of the lid. Afterwards the
            // session on the copy is stopped and comms are pointed back at the stored lid.
            LidWrapper tempLid = LidWrapper.Clone();

            // A module-level login is ended first. Any result other than LogoutHandled aborts
            // before the mode change is attempted.
            if (this.IsModuleLoggedIn)
            {
                CommandMessageResult res = this.OnlineLogout();
                if(res != CommandMessageResult.LogoutHandled)
                {
                    return res;
                }
            }

            this.Comms.SetLid(tempLid);

            TunnelCommandRequest request = TunnelCommandRequest.CreateBlackChannel(this.SafetyComponent, TunnelCommandCode.IdleToOperation, tempLid, 0);

            if (request == null)
            {
                // Comms must be pointed back at the stored lid on every exit path once
                // SetLid(tempLid) has run.
                this.Comms.SetLid(this.LidWrapper);
                Logger.Warn("SetToOperationMode: Failed to create black channel");
                return CommandMessageResult.BlackChannelCommandError;
            }

            TunnelCommandResponse response = this.ProcessRequest(request, false);

            Logger.Info("IdleToOperation returned {0}", response.MessageResult);

            this.StopSession(tempLid);
            this.Comms.SetLid(this.LidWrapper);
            // The pause comes before mode and state are read back after the ToOperation command.
            Thread.Sleep(500);
            this.RefreshModeAndState();
            return response.MessageResult;
        }

        /// <summary>
        /// Sends the Stop MSF Evaluation tunnel command to the drive with no code.
        /// </summary>
        public void ExecuteStopMSFEvaluationCommand()
        {
            var stopMsfEvaluationCommand = this._commandManager.Value.GetCommandByName("Options.SafetyViews.StopMSFCommand");

            if (stopMsfEvaluationCommand == null)
            {
                Logger.Warn("Failed to find StopMSF command");
                return;
            }

            Logger.Debug("Executing StopMSF command");
            var contextItem = new CommandContext(this, this.SafetyOption);
            stopMsfEvaluationCommand.Execute(contextItem);
        }

        /// <summary>
        /// Sends the Stop MSF Evaluation tunnel command to the drive if online with optional fault code.
        /// </summary>
        public CommandMessageResult StopMSFEvaluation(LidWrapper lid, uint code = uint.MaxValue)
        {
            // uint.MaxValue acts as the "no code" value and selects StopMSF. Any other code
            // selects ResetMSF, and only a successful reset re-reads mode and state.
            MenuCommandCode menuCommandCode = code == uint.MaxValue? MenuCommandCode.StopMSFEvaluation : MenuCommandCode.ConfirmStopMSFEvaluation;
            CidWrapper cid;
            // The CID produced by the component for this command is passed into the menu request.
            // A failed Command call returns InvalidRequest without sending anything.
            CommandResult res = this.SafetyComponent.Command(menuCommandCode, code, out cid, lid ?? LidWrapper);
            if (res != CommandResult.NoErrors)
            {
                return CommandMessageResult.InvalidRequest;
            }

            MenuCommandRequest request = new MenuCommandRequest(menuCommandCode, cid);
            MenuCommandResponse response = this.ProcessRequest(request);

            Logger.Info("Stop MSF Execution command returned " + response.MessageResult);
            if (code != uint.MaxValue && response.MessageResult == CommandMessageResult.Success)
            {
                this.RefreshModeAndState();
            }

            return response.MessageResult;
        }

        /// <summary>
        /// Returns the name of the setup file holding the backup data.
        /// </summary>
        /// <returns>The name of the setup file.</returns>
        public string GetBackupFilename()
        {
            return this.BackupFilename;
        }

        /// <summary>
        /// Executes the signoff command.
        /// </summary>
        public void ExecuteSignoffCommand()
        {
            var signOffCommand = this._commandManager.Value.GetCommandByName("Options.SafetyViews.SignoffCommand");
            var context = new CommandContext(this, this.SafetyOption);
            signOffCommand?.Execute(context);
        }

        /// <summary>
        /// Launches the Diagnostics view from the safety workspace.
        /// </summary>
        public void LaunchDiagnosticsView()
        {
            var workspaceManager = IoC.TryGetInstance<IGlobalWorkspaceManager>();
            workspaceManager?.ActiveWorkspace?.OpenView("Virgo.Views.Options.SafetyViews.Diagnostics", this.SafetyOption);
        }

        /// <summary>
        /// Sends the Entering Testing Mode tunnel command to the drive.
        /// </summary>
        public CommandMessageResult EnterTestMode(bool commsEnabled, uint duration)
        {
            // Bit 31 carries the comms-enabled flag and the low 31 bits carry the duration, so any
            // duration above 0x7FFFFFFF is truncated. For example, 600 with comms enabled gives
            // 0x80000258.
            duration &= 0x7FFFFFFF;  // clear bit 31
            if (commsEnabled)
            {
                duration |= 0x80000000; // set bit 31
            }

            var command = new byte[4];
            // The word is sent big-endian. 0x80000258 goes out as the bytes 80 00 02 58.
            command[0] = (byte)((duration >> 24) & 0xff);
            command[1] = (byte)((duration >> 16) & 0xff);
            command[2] = (byte)((duration >> 8) & 0xff);
            command[3] = (byte)(duration & 0xff);

            TunnelCommandRequest request = TunnelCommandRequest.CreateBlackChannel(this.SafetyComponent, TunnelCommandCode.Testing, this.LidWrapper, command);

            if (request == null)
            {
                Logger.Warn("EnterTestMode: Failed to create black channel");
                return CommandMessageResult.BlackChannelCommandError;
            }

            TunnelCommandResponse response = this.ProcessRequest(request, false);
            Logger.Info("Testing command returned {0}", response.MessageResult);

            return response.MessageResult;
        }

        /// <summary>
        /// Sends the GetConfigurationChecksum tunnel command to the drive.
        /// </summary>
        public bool GetConfigurationChecksum(out ulong checksum)
        {
            checksum = 0;
            TunnelCommandRequest request = TunnelCommandRequest.CreateBlackChannel(this.SafetyComponent, TunnelCommandCode.GetConfigurationChecksum, this.LidWrapper, 0);

            if (request == null)
            {
                return false;
            }
            
            TunnelCommandResponse response = this.ProcessRequest(request, false);
            // The return value only says the request could be built. The checksum stays 0 unless
            // the reply is Signature.
            if (response.MessageResult == CommandMessageResult.Signature)
            {
                checksum = response.ConfigurationCrc;
            }

            return true;
        }

        /// <summary>
        /// Deletes the login settings file from the option slot position for the drive.
        /// </summary>
        public void DeleteLoginSettingsFile()
        {
            // A manager stopped for want of its native library has no login settings to delete.
            this.LoginSettingsManager?.Delete(this.SafetyComponent);
            this.IsIdentified = false;
            this.IsProjectLoggedIn = false;
        }

        /// <summary>
        /// Log the current user performing a factory reset to a file which is located on the subslot for the safety module.
        /// </summary>
        public void LogSuccessfulFactoryReset()
        {
            FileInfo logFile = this._slotFolderManager.GetFileInfo("FactoryReset.log");

            string dateTime = DateTime.Now.ToString("O");
            string username = WindowsIdentity.GetCurrent().Name;
            string logText = dateTime + "," + username + Environment.NewLine;

            try
            {
                // The slot folder may not exist yet on first use. The "O" format writes an ISO
                // 8601 round-trip timestamp, one line per reset.
                if (this._slotFolderManager.SlotDirectoryInfo?.Exists == false)
                {
                    this._slotFolderManager.SlotDirectoryInfo.Create();
                }

                File.AppendAllText(logFile.FullName, logText);
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, "Failed to log factory reset");
            }

            // After a factory reset, the online signature is re-read from the module.
            this.RefreshOnlineConfigurationChecksum();
        }


        public void ExecuteLoginCommand(bool projectOnlyLogin = false)
        {
            var loginCommand = _commandManager.Value.GetCommandByName("Options.SafetyViews.LoginCommand");
            if (loginCommand == null)
            {
                Logger.Warn("Failed to find Login command");
                return;
            }

            Logger.Debug("Executing Login command");
            var contextItem = new LoginCommandContext(this, this.SafetyOption, projectOnlyLogin);
            loginCommand.Execute(contextItem);
        }

        /// <summary>
        /// Tasks required to execute prior to carrying out a save (reading from the options view models) of the options configuration.
        /// </summary>
        /// <param name="mainViewModel">The view model holding all setup information from all setup safety option views.</param>
        public ValidationCode PreSaveTasks(SetupMainViewModel mainViewModel)
        {
            using (new NestedWaitCursor())
            {
                ValidationCode result = ValidationCode.SystemFailed;
                if (mainViewModel != null)
                {
                    // Unused and hidden parameters are defaulted before the function network is
                    // validated, so validation sees the cleaned values. A null view model yields
                    // SystemFailed.
                    DefaultUnusedFunctions(this.SafetyOption, mainViewModel);
                    DefaultUnusedParameters(this.SafetyOption, mainViewModel);
                    DefaultNonVisibleFunctions(this.SafetyOption, mainViewModel);
                    mainViewModel.FunctionsSetup.ReleasedAllNonActiveFunctions();

                    var functionNetwork = new FunctionNetwork(mainViewModel);
                    result = functionNetwork.ValidateAndUpdateFunctionExecutionTable(true);

                    mainViewModel.InputsSetup.ConfigureInputFunctions();
                    mainViewModel.OutputsSetup.ConfigureOutputFunctions();
                    mainViewModel.EncoderSetup.DefaultUnusedChannels();
                    mainViewModel.CheckMissingViewParameters();
                    mainViewModel.CheckWritableParametersAreCloneable();
                }

                return result;
            }
        }

        /// <summary>
        /// Tasks required to tidy up after the carrying out a save (reading from the options view models) of the options configuration.
        /// </summary>
        public void PostSaveTasks()
        {
            this.RefreshOfflineConfigurationSignatureAsync();
            this.SafetyConfigurationChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Validates each setup view of the options configuration before a download.
        /// </summary>
        /// <returns>The first failing validation code, or success</returns>
        public ValidationCode PreDownloadValidation()
        {
            ValidationCode result = ValidationCode.Success;

            try
            {
                using (var mainViewModel = this.GetSetupViewModel())
                {
                    if (mainViewModel != null)
                    {
                        // Validation stops at the first failing setup view, in this order.
                        if (result == ValidationCode.Success)
                        {
                            result = mainViewModel.NetworkSetup.Validate();
                        }

                        if (result == ValidationCode.Success)
                        {
                            result = mainViewModel.SystemSetup.Validate();
                        }

                        if (result == ValidationCode.Success)
                        {
                            result = mainViewModel.InputsSetup.Validate();
                        }

                        if (result == ValidationCode.Success)
                        {
                            result = mainViewModel.OutputsSetup.Validate();
                        }

                        if (result == ValidationCode.Success)
                        {
                            result = mainViewModel.EncoderSetup.Validate();
                        }

                        if (result == ValidationCode.Success)
                        {
                            result = mainViewModel.FunctionsSetup.Validate();
                        }

                        if (result == ValidationCode.Success)
                        {
                            result = mainViewModel.Validate();
                        }
                    }
                    else
                    {
                        result = ValidationCode.SystemFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, "Failed pre-download validation");
                result = ValidationCode.SystemFailed;
            }

            return result;
        }

        /// <summary>
        /// Used to determine if New parameters should be dropped from download.
        /// Added as part of SRP16567, default touch panel files do not express know about confiuration parameters
        /// which must be sent from the PC. This function hard codes the parameter
        /// </summary>
        /// <returns>A boolean to determine whether or not the SkipInvisibleParameters should not be ticked by default
        /// when preparing to download a configuration to the drive.
        /// </returns>
        public bool FSoECommsActive()
        {
            try
            {
                var safetyNetworkIndication = this.SafetyOption.Menu("Setup").Parameter("SafetyNetworkIndication3");
                if (safetyNetworkIndication != null)
                {
                    var safetyNetworkIndicationCode = safetyNetworkIndication.GetValue().AsInt;

                    // Return False if BlackChannel stuff is NOT active and True the reverse.
                    return safetyNetworkIndicationCode != 0 && safetyNetworkIndicationCode != 1;
                }
                else
                {
                    Logger.Warn("SafetyNetworkIndicaton3 null, FSoE / Black Channel active check failed.");
                    return false;
                }
            }
            catch (Exception ex) {
                Logger.Warn(ex, "FSoE / Black Channel active check failed.");
                return false;
            }
        }

        /// <summary>
        /// Tasks required to execute after the carrying out a pre-download of the options configuration.
        /// Carries out pre download tasks in each safety option model view included in the mainViewModel.
        /// </summary>
        /// <returns>validation code</returns>
        public bool PreDownloadTasks(ConfigurationAndCheckInfo info)
        {
            bool result = true;
            try
            {
                Logger.Info("Starting pre-download target configuration");

                using (var mainViewModel = this.GetSetupViewModel())
                {
                    if (mainViewModel != null)
                    {
                        // Using &= runs every view's pre-download task even after one has failed.
                        // A failed backup also fails the whole step.
                        result = mainViewModel.NetworkSetup.PreDownloadTasks(info);
                        result &= mainViewModel.SystemSetup.PreDownloadTasks(info);
                        result &= mainViewModel.InputsSetup.PreDownloadTasks(info);
                        result &= mainViewModel.OutputsSetup.PreDownloadTasks(info);
                        result &= mainViewModel.EncoderSetup.PreDownloadTasks(info);
                        result &= mainViewModel.FunctionsSetup.PreDownloadTasks(info);

                        if(this.SaveToBackupFile() != ParameterFileStatus.Success)
                        {
                            Logger.Warn("Backup to {0} failed during pre-download task", this.BackupFilename);
                            result = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, "Failed pre-download validation");
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Tasks required to execute after the carrying out a post-download of the options configuration.
        /// Checks drive refreshes the configuration signature.
        /// </summary>
        public void PostDownloadTasks()
        {
            if (this.GetConfigurationChecksum(out ulong checksum))
            {
                // The setter recomputes IsConfigurationMatched and raises
                // ConfigurationSignatureChanged only when the value actually changes.
                this.OnlineConfigurationSignature = checksum;
            }
        }

        /// <summary>
        /// Tasks required to execute after the carrying out a post-upload of the options configuration.
        /// </summary>
        public void PostUploadTasks()
        {
            // The offline values are synchronised first, so the signature and the backup are built
            // from the uploaded configuration.
            this.SynchroniseOfflineConfigurationValues();
            this.GetSetupViewModel().ValidateExecutionTime();
            this.RefreshOfflineConfigurationSignatureAsync();
            this.SaveToBackupFile();
        }

        /// <summary>
        /// Tasks required to execute after the drive has been verified.
        /// </summary>
        public void PostVerificationTasks()
        {
            this.VerificationStateChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Gets a value indicating whether the device has been signed off and the offline configuration has not changed since it was signed off.
        /// </summary>
        public bool HasSignedOffCurrentConfiguration
        {
            get
            {
                // A missing property defaults to "0". A signed-off signature of 0 never counts, so
                // all three values must be equal and non-zero.
                if (ulong.TryParse(this.SafetyOption.GetPropertyValue(SignedOffSignaturePropertyName, "0"), out ulong signedOffSignature) &&
                    ulong.TryParse(this.SafetyOption.GetPropertyValue(VerifiedSignaturePropertyName, "0"), out ulong verifiedSignature))
                {
                    return signedOffSignature != 0 && signedOffSignature == verifiedSignature && signedOffSignature == this._offlineConfigurationSignature;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the last fault code.
        /// </summary>
        public uint GetLastFaultCode()
        {
            this.SetupMenuManager.LastFaultParameter.GetValue();
            return this.LastFaultCode.AsUInt;
        }

        /// <summary>
        /// Get the active fault if we have tried to log into the drive and failed because the login block is full
        /// </summary>
        /// <returns>true if the safety module has reported a login block full trip when we have tried to login</returns>
        internal bool ActiveFaultIsLoginBlockFull()
        {
            bool result = false;
            // The short pause comes before the last fault code is read back after a login attempt.
            System.Threading.Thread.Sleep(200);
            // All three conditions are needed: fault code 54, a state parameter reading 0, and a
            // module trip code other than 1.
            if (this.GetLastFaultCode() == 54)
            {
                int lastTrip = this.SetupMenuManager.ModuleTripCodeParameter.GetValue().AsInt;
                result = 
                    (this.SetupMenuManager.SafetyStateParameter.GetValue() == 0) &&
                    (lastTrip != 1);
            }

            return result;
        }

        /// <summary>
        /// Disposes the safety manager.
        /// </summary>
        public void Dispose()
        {
            Logger.Debug("Disposing of Safety Manager");

            this.SafetyOption.OnlineStateChanged -= OnSafetyOption_OnlineStateChanged;
            this.ParentDrive.ConfigurationStateChanged -= this.ParentDriveOnConfigurationStateChanged;

            if (this._loginStatusParameter != null)
            {
                this._loginStatusParameter.PropertyChanged -= OnLoginStatusParameter_PropertyChanged;
                (this._loginStatusParameter as IDisposable)?.Dispose();
            }

            this._slotFolderManager?.Dispose();

            if (this._sessionTimer != null)
            {
                this._sessionTimer.Stop();
                this._sessionTimer.Tick -= this.OnSessionTimeout;
            }

            if (this.SetupMenuManager.SafetyModeParameter != null)
            {
                this.SetupMenuManager.SafetyModeParameter.PropertyChanged -= SafetyModeParameter_PropertyChanged;
            }

            if (this.SetupMenuManager.SafetyStateParameter != null)
            {
                this.SetupMenuManager.SafetyStateParameter.PropertyChanged -= SafetyStateParameter_PropertyChanged;
            }

            if (this.SetupMenuManager.LastFaultParameter != null)
            {
                this.SetupMenuManager.LastFaultParameter.PropertyChanged -= AlarmOrFaultParameterPropertyChanged;
            }

            if (this.SetupMenuManager.LastAlarmParameter != null)
            {
                this.SetupMenuManager.LastAlarmParameter.PropertyChanged -= AlarmOrFaultParameterPropertyChanged;
            }

            if (this.SetupMenuManager.AlarmParameter != null)
            {
                this.SetupMenuManager.AlarmParameter.PropertyChanged -= ModuleAlarmParameterChanged;
            }

            foreach (IParameter param in this.SetupMenuManager.ConfigSignatureParameters)
            {
                param.PropertyChanged -= OnSignatureParameter_PropertyChanged;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Compares two hashes of parameters and returns whether the parameters are the same or not
        /// </summary>
        /// <param name="option1ParameterHash">The parameter hash of the parameters from the safety option instance</param>
        /// <param name="backupParameterHash">The parameter has of the parameters from the parameter file</param>
        /// <returns>If the contents of the arrays are the same or not</returns>
        internal bool CompareParameterArrayHashes(byte[] option1ParameterHash, byte[] backupParameterHash)
        {
            // Assume that the hashing have been done by the same algorithm 
            // therefore the must have the same number of bytes.
            if (option1ParameterHash.Length != backupParameterHash.Length)
            {
                return false;
            }

            // The bytes are compared in order, and the result is equal only when every byte
            // matches.
            uint index = 0;
            while (index < option1ParameterHash.Length && option1ParameterHash[index] == backupParameterHash[index])
            {
                index++;
            }

            return index == option1ParameterHash.Length;
        }

        /// <summary>
        /// Creates a new backup file using the values of the device.
        /// </summary>
        /// <returns>A <see cref="FileInfo"/> which represents the backup file location.</returns>
        internal FileInfo CreateBackupFile()
        {
            FileInfo backupFileInfo = this._slotFolderManager.CreateFile(this.BackupFilename);
            IOption optionNoOffline = this.SafetyOption;

            var pFile = new ParameterFile()
            {
                FileType = ParameterFileType.PRM,
            };
            // The new file holds only the header copied from the option and no parameters.
            // SaveToBackupFile adds the values afterwards. The result is null if saving fails.
            pFile.Create(backupFileInfo.FullName);
            pFile.Classifier = optionNoOffline.Classifier;
            pFile.Mode = optionNoOffline.Mode;
            pFile.Region = optionNoOffline.Region;
            pFile.Model = optionNoOffline.Model;

            ParameterFileStatus status = pFile.Save();
            return status == ParameterFileStatus.Success ? backupFileInfo : null;
        }

        /// <summary>
        /// Loads and saves to a parameter file the values of the safety option into the file path provided in <paramref name="filename"/>.
        /// </summary>
        /// <param name="filename">The parameter file path to save the values to</param>
        /// <param name="parameters">Optional: the list of safety parameters to save to the file. If not provided, the whole set of safety option parameters are saved to the file.</param>
        /// <returns>The status from the parameter file save operation.</returns>
        internal ParameterFileStatus SaveToParameterFile(string filename, List<ISafetyParameter> parameters = null)
        {
            IOption option = this.SafetyOption;
            var pFile = new ParameterFile();
            // The target file must already exist and load. Its header is kept, and only writeable
            // parameters are added.
            ParameterFileStatus status = pFile.Load(filename);
            if (status == ParameterFileStatus.Success)
            {
                // When no list is given, every parameter of the option is considered.
                foreach (IParameter parameter in parameters ?? option.Parameters)
                {
                    if (parameter.Writeable)
                    {
                        pFile.AddParameter(parameter);
                    }
                }

                status = pFile.Save();
            }

            return status;
        }

        /// <summary>
        /// Gets the <see cref="IOption"/> instance representing the physically connected option module from the offline <see cref="IDrive"/> instance.
        /// </summary>
        private IOption OfflineSafetyOption
        {
            get
            {
                if (this.ParentDrive.IsOnline)
                {
                    // When the drive is online, the offline twin is the device in the same slot of
                    // the drive's offline instance.
                    return this.ParentDrive.OfflineDrive.Slot(this.SafetyOption.SlotNumber).Device as IOption;
                }

                return this.SafetyOption;
            }
        }

        /// <summary>
        /// Send command to unlock the drive and send an event that the drive has been logged out.
        /// </summary>
        private CommandMessageResult OnlineLogout()
        {
            TunnelCommandRequest request = TunnelCommandRequest.CreateNotBlackChannel(this.SafetyComponent, TunnelCommandCode.Logout, this.LidWrapper, 0);
            if (request == null)
            {
                Logger.Warn("OnlineLogout: Failed to create black channel");
                return CommandMessageResult.BlackChannelCommandError;
            }

            TunnelCommandResponse response = this.ProcessRequest(request, false);
            this.UpdateState(response.MessageResult);

            CommandMessageResult messageResult = response.MessageResult;
            if (messageResult == CommandMessageResult.LogoutHandled)
            {
                this.IsModuleLoggedIn = false;
            }

            return messageResult;
        }

        /// <summary>
        /// Handles the <see cref="OnSessionTimeout"/> of the session timer event.
        /// </summary>
        private void OnSessionTimeout(object sender, EventArgs e)
        {
            Logger.Debug("Session timeoud out");
            // The timer is stopped before Logout, so a slow logout cannot trigger a second tick.
            this._sessionTimer.Stop();
            this.Logout();
        }

        /// <summary>
        /// Initialisation of IsIdentified property
        /// </summary>
        /// <param name="state">Represents the optoin state, change accordingly.</param>
        private void InitialiseIsIdentified(OnlineState state)
        {
            if (state == OnlineState.Online)
            {
                // A module already in Operating mode is treated as identified without sending the
                // handshake.
                this.IsIdentified = this.SafetyMode == SafetyMode.Operating || RetrieveIsIdentified();
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
            }
            else
            {
                this.IsIdentified = null;
            }
        }

        /// <summary>
        /// Performs a handshake identity check to determine whether the safety module has been identified
        /// </summary>
        /// <returns>If the safety module was identified</returns>
        private bool RetrieveIsIdentified()
        {
            // Random credentials are used so the handshake cannot succeed as a real login. Only a
            // NotIdentified reply counts as unidentified, and any other reply, including a comms
            // failure, counts as identified.
            var basicLogin= new BasicLogin(Guid.NewGuid().ToString(), Guid.NewGuid().ToString());

            LidWrapper lidWrapper = null;
            InitialiseAccessResult result = this.SafetyComponent.InitialiseAccess(ref lidWrapper, basicLogin);
            if (result != InitialiseAccessResult.NoErrors)
            {
                Logger.Warn("Failed to determine whether the connected has been identified. InitialiseAccess error: {0}", result);
                return false;
            }

            // Comms are switched to the temporary lid only for this request and are switched back
            // to the stored lid afterwards. The early return when request is null leaves comms on
            // the temporary lid.
            this.StartSession(lidWrapper);
            this.Comms.SetLid(lidWrapper);

            TunnelCommandRequest request = TunnelCommandRequest.CreateBlackChannel(this.SafetyComponent, TunnelCommandCode.Login, lidWrapper, 0);
            if (request == null)
            {
                return false;
            }

            TunnelCommandResponse response = this.ProcessRequest(request, false);
            this.Comms.SetLid(this.LidWrapper);
            Logger.Debug("IsIdentified result={0}", response.MessageResult);

            return response.MessageResult != CommandMessageResult.NotIdentified;
        }

        /// <summary>
        /// Converts a TunnelCommandRequest to a TunnelFrameRequest, sends that packet through the drive
        /// and converts back a potential TunnelFrameMessage into a TunnelCommandResponse, or otherwise
        /// a command error response.
        /// </summary>
        internal TunnelCommandResponse ProcessRequest(TunnelCommandRequest commandRequest)
        {
            return this.ProcessRequest(commandRequest, true);
        }

        /// <summary>
        /// Converts a TunnelCommandRequest to a TunnelFrameRequest, sends that packet through the drive
        /// and converts back a potential TunnelFrameMessage into a TunnelCommandResponse, or otherwise
        /// a command error response.
        /// </summary>
        internal TunnelCommandResponse ProcessRequest(TunnelCommandRequest commandRequest, bool session, uint noOfRetries = 5)
        {
            Logger.Info("ProcessRequest Started TunnelCommandResponse. Max number of retries: {0}", noOfRetries);

            TunnelFrameResponseArgs responseArgs = null;

            // With session set, a black-channel request first opens a session on the stored lid.
            // Callers that already opened one themselves, such as Login, pass false.
            if (session && commandRequest.UseBlackChannel)
            {
                if (!this.StartSession(this.LidWrapper))
                {
                    Logger.Warn("ProcessRequest: Incorrect session id");
                    return new TunnelCommandResponse(commandRequest.CommandCode, CommandMessageResult.IncorrectSessionId);
                }
            }

            // The post-decrement makes the default of 5 give exactly five attempts, logged as
            // tries 4 down to 0. The 500 ms pause is skipped after the last attempt.
            while (noOfRetries-- > 0)
            {
                Logger.Info("ProcessRequest FileCommandResponse. Try: {0}", noOfRetries);

                responseArgs = null;
                TunnelFrameRequest request = commandRequest.CreateTunnelFrameRequest();

                EventHandler<TunnelFrameResponseArgs> commsHandler = null;
                // The handler unsubscribes itself on the first reply, so each send receives at
                // most one response. The failure path below also unsubscribes it, so handlers do
                // not pile up across retries.
                commsHandler = (s, e) =>
                {
                    this.Comms.CommandReturn -= commsHandler;
                    responseArgs = e;
                };

                this.Comms.CommandReturn += commsHandler;
                this.Comms.SendCommand(request, commandRequest.UseBlackChannel);
                // Every send restarts the 30-minute session timer. The timeout therefore counts
                // from the last command, not from login.
                this._sessionTimer?.Start();

                DateTime endTimePoint = DateTime.Now.AddSeconds(PollingTimeLimit); 
                do
                {
                    // Each wait step hands a 50 ms sleep to the dispatcher at SystemIdle priority
                    // instead of blocking the thread outright. The loop ends on a reply or after
                    // PollingTimeLimit seconds.
                    if(Application.Current != null)
                    {
                        // Additionally hand over control to application message loop
                        Application.Current.Dispatcher.Invoke(
                            DispatcherPriority.SystemIdle, 
                            new Action(() => 
                            { 
                                Thread.Sleep(50); 
                            }));
                    }
                    else
                    {
                        Logger.Warn("Cannot execute Thread.Sleep because Application.Current is null");
                    }

                } while (responseArgs == null && DateTime.Now < endTimePoint);

                if (responseArgs?.Response != null)
                {
                    TunnelCommandResponse commandResponse = TunnelCommandResponse.Create(responseArgs.Response);

                    Logger.Info("ProcessRequest Success. TunnelCommandResponse. {0}, Response={1}", commandRequest.CommandCode, commandResponse?.MessageResult.ToString() ?? "(null)");
                    return commandResponse;
                }

                Logger.Info("ProcessRequest Failure. TunnelCommandResponse. ResponseStatus = {0}", responseArgs?.Status.ToString() ?? "null");
                this.Comms.CommandReturn -= commsHandler;

                if (noOfRetries > 0)
                {
                    Thread.Sleep(500);
                }
            }

            // Told not to retry anymore due to the fact we weren't able to talk over communications (incorrect connections?)
            if (responseArgs != null)
            {
                Logger.Warn("ProcessRequest: Retry limit reached");
                return new TunnelCommandResponse(commandRequest.CommandCode, responseArgs.Status == T_RESPONSE_STATUS.RESPONSE_TIMED_OUT ? CommandMessageResult.Timeout : responseArgs.Status == T_RESPONSE_STATUS.FAILED_UNRECOGNISED_TRANSMIT_REQUEST ? CommandMessageResult.InvalidRequest : CommandMessageResult.CommsBusy);
            }

            // This is reached only when the last attempt produced no reply, and it is reported as
            // IncorrectSessionId.
            Logger.Warn("ProcessRequest: Incorrect session id");
            return new TunnelCommandResponse(commandRequest.CommandCode, CommandMessageResult.IncorrectSessionId);
        }

        /// <summary>
        /// Converts a FileCommandRequest to a FileWriteRequest, sends that packet through the drive
        /// and converts back a potential FileWriteResponse into a FileCommandResponse, or otherwise
        /// a command error response.
        /// </summary>
        private FileCommandResponse ProcessRequest(FileCommandRequest commandRequest, int timeoutms = 5000, uint noOfRetries = 5)
        {
            Logger.Info("ProcessRequest Started FileCommandResponse. Max number of retries: {0}", noOfRetries);

            FileCommandResponse fileCommandResponse = null;
            FileWriteBytesMessageResponse response = null;

            while (noOfRetries-- > 0)
            {
                Logger.Info("ProcessRequest FileCommandResponse. Try: {0}", noOfRetries);
                FileWriteBytesMessageRequest request = commandRequest.CreateFileWriteRequest();
                response = new FileWriteBytesMessageResponse(request);

                TransferCompleteEventArgs responseArgs = null;
                var endTimePoint = DateTime.Now.AddMilliseconds(timeoutms);

                EventHandler<TransferCompleteEventArgs> handler = null;
                handler = (s, e) =>
                {
                    responseArgs = e;
                    this.Comms.FileTransferComplete -= handler;
                };

                
                this.Comms.FileTransferComplete += handler;

                // Send the request.
                byte[] bytes = commandRequest.CreateBytes();
                this.Comms.WriteFile(bytes, commandRequest.DestinationFilePath, commandRequest.UseBlackChannel);

                do
                {
                    // Hand over control to application message loop
                    Application.Current.Dispatcher.Invoke(
                        DispatcherPriority.SystemIdle,
                        new Action(() =>
                        {
                            Thread.Sleep(50);
                        }));
                }
                while (responseArgs == null && DateTime.Now < endTimePoint);

                // A reply that is not Complete is recorded and retried. If every try fails, the
                // last recorded failure is returned rather than Timeout.
                if (responseArgs != null)
                {
                    response = new FileWriteBytesMessageResponse(request);
                    if (responseArgs.Status == FileTransferStatus.Complete)
                    {
                        response.Status = T_FILE_STATUS.Complete;
                        fileCommandResponse = new FileCommandResponse(new LidWrapper(response.Request.Bytes), response.Status.ToMessageResult());
                        Logger.Info("ProcessRequest Success. FileWriteCommand. Response={0}", fileCommandResponse?.MessageResult.ToString() ?? "(null)");

                        return fileCommandResponse;
                    }
                    else
                    {
                        response.Status = responseArgs.FileStatus.ToCommsFileStatus();
                        
                        fileCommandResponse = new FileCommandResponse(new LidWrapper(response.Request.Bytes), response.Status.ToMessageResult());
                        Logger.Info("ProcessRequest Failure. FileWriteCommand. Response={0}", fileCommandResponse?.MessageResult.ToString() ?? "(null)");
                    }
                }
                else
                {
                    this.Comms.FileTransferComplete -= handler;
                    Logger.Warn("ProcessRequest Failure. FileWriteCommand. responseArgs NULL. Comms failure.");
                }

                if (noOfRetries > 0)
                {
                    Thread.Sleep(500);
                }
            }

            // If we couldn't connect and obtain responses
            if (fileCommandResponse == null)
            {
                Logger.Warn("ProcessRequest Timeout. FileWriteCommand. errorCommandResponse NULL. All retries failed.");
                return new FileCommandResponse(new LidWrapper(response.Request.Bytes), CommandMessageResult.Timeout);
            }

            Logger.Info("ProcessRequest Complete. FileWriteCommand. errorCommandResponse returned.");

            return fileCommandResponse;
        }

        /// <summary>
        /// Perform a request and process the response code and bitmask from a menu command operation.
        /// </summary>
        internal MenuCommandResponse ProcessRequest(MenuCommandRequest commandRequest, int timeoutms = 1000, uint noOfRetries = 5)
        {
            CommandMessageResult res = CommandMessageResult.Timeout;
            MenuCommandCode commandCode = MenuCommandCode.None;

            Logger.Info("ProcessRequest Started MenuCommandResponse. Max number of retries: {0}", noOfRetries);
            while (noOfRetries-- > 0)
            {
                Logger.Info("ProcessRequest MenuCommandResponse. Try: {0}", noOfRetries);
                if (this.SetupMenuManager != null && commandRequest.Send(this.SetupMenuManager))
                {
                    // Menu commands are confirmed by polling the command semaphore parameter, not
                    // by an event. The default is 1000 ms per try and five tries.
                    DateTime endTimePoint = DateTime.Now.AddMilliseconds(timeoutms); // milliseconds

                    while (DateTime.Now < endTimePoint)
                    {
                        PValue commandResult = this.SetupMenuManager.CommandSemaphoreParameter.GetValue();
                        uint value = commandResult.AsUInt;

                        // Bit 7 set means the module has finished the command, and the low 7 bits
                        // then hold the command code. Until bit 7 is set, the loop keeps polling
                        // every 50 ms until the timeout.
                        if (commandResult.StatusOk && (value & 0x80) == 0x80)
                        {
                            commandCode = (MenuCommandCode)(value & 0x7f);

                            // cast to int to perform sign extension
                            // cast back to sbyte because message results are signed (which enum definitions do not support)
                            // otherwise we get a list of values which are not actual valid enum values. think of bit patterns 0xFY where Y = 0..9, A..F in hex.
                            res = (CommandMessageResult)((int)(value << 16) >> 24);

                            // Only the results in ExpectedResponses end the wait early. Any other
                            // completed result keeps polling until the timeout and then counts as
                            // a failed try.
                            if (this.ExpectedResponses.Any(ExpRes => ExpRes == res))
                            {
                                Logger.Info("ProcessRequest Success. MenuCommandResponse. Command={0}, Response={1}", commandCode, res);
                                return new MenuCommandResponse(commandCode, res);
                            }
                        }

                        Thread.Sleep(50);
                    }
                    Logger.Info("ProcessRequest Failure. MenuCommandResponse. Command={0}, Response={1}", commandCode, res);
                }

                if (noOfRetries > 0)
                {
                    Thread.Sleep(500);
                }
            }

            Logger.Info("ProcessRequest retries failed. MenuCommandResponse. Command={0}, Response={1}", commandCode, res);
            return new MenuCommandResponse(commandCode, res);
        }

        /// <summary>
        /// Updates the state of the <see cref="SafetyManager"/> based on messages.
        /// </summary>
        /// <param name="messageResult">Result message from inspecting the pipeline.</param>
        internal void UpdateState(CommandMessageResult messageResult)
        {
            // Only a known identified state is flipped. When IsIdentified is null (offline), these
            // replies leave it unchanged.
            if (messageResult == CommandMessageResult.NotIdentified && this.IsIdentified == true)
            {
                Logger.Debug("Based on command response, changing identified state to false");
                this.IsIdentified = false;
            }

            if(messageResult == CommandMessageResult.AlreadyIdentified && this.IsIdentified == false)
            {
                Logger.Debug("Based on command response, changing identified state to true");
                this.IsIdentified = true;
            }
        }

        #endregion

        #region SafeComms Import Service

        /// <summary>
        /// Handles the <see cref="IOption.OnlineStateChanged"/> event.
        /// </summary>
        private void OnSafetyOption_OnlineStateChanged(object sender, OnlineState state)
        {
            this.SetOnlineState(state);
        }

        /// <summary>
        /// Sets the online state for the safety option.
        /// </summary>
        private void SetOnlineState(OnlineState state)
        {
            if (state == OnlineState.Online)
            {
                this.Online();
            }
            else if (state == OnlineState.Offline)
            {
                this.Offline();
            }
        }

        /// <summary>
        /// Called when the <see cref="IOption"/> has been identified as going online.
        /// </summary>
        private void Online()
        {
            Logger.Info("Online state is Online");
            // The offline option supplies the values that are copied onto the online option below.
            IOption offlineOption = this.OfflineSafetyOption;

            if (offlineOption == null)
            {
                Logger.Error("SafetyManager, failed to get the offline safety option.");
                return;
            }

            // Clone offline module configuration onto the online device
            foreach (IParameter safetyOptionParameter in this.SafetyOption.Parameters)
            {
                if (safetyOptionParameter.Writeable)
                {
                    // Clone whole value including OK status instead of just the actual value
                    var value = offlineOption.Parameter(safetyOptionParameter.MenuNumber, safetyOptionParameter.ParamNumber).GetValue(); 
                    
                    // The full value, including its status, is copied, and only when it differs.
                    if (safetyOptionParameter.GetValue() != value)
                    {
                        // Set the value of the parameter to the value not the whole parameter value instance
                        safetyOptionParameter.SetValue(value);

                    }
                }
            }

            // Monitoring is enabled before comms start, so changes reported after initialisation
            // are not missed.
            this.SetupMenuManager.SafetyModeParameter?.SetMonitoring(this, true);
            this._loginStatusParameter?.SetMonitoring(this, true);
            this.SetupMenuManager.LastFaultParameter?.SetMonitoring(this, true);
            this.SetupMenuManager.LastAlarmParameter?.SetMonitoring(this, true);
            this.SetupMenuManager.AlarmParameter?.SetMonitoring(this, true);
            
            foreach (IParameter param in this.SetupMenuManager.ConfigSignatureParameters)
            {
                param.SetMonitoring(this, true);
            }

            if (this.Comms == null || !this.Comms.Initialise(this.SafetyOption.ConnectionSettings, this.LidWrapper))
            {
                Logger.Error("SafetyManager, failed to Initialise() safe comms.");
                return;
            }

            this.RefreshModeAndState();

            this.InitialiseIsIdentified(OnlineState.Online);

            // An unidentified module is given an online signature of 0, so ModuleHasConfiguration
            // reads false.
            if (this.IsIdentified == false)
            {
                this.OnlineConfigurationSignature = 0;
            }
            else
            {
                if (this.IsProjectLoggedIn)
                {
                    // IdentityFail means the offline and module logins differ, so only the project
                    // login is dropped.
                    if (this.Login() == CommandMessageResult.IdentityFail)
                    {
                        // This also happens if the PC is identified and the server is identified but doesn't respond
                        Logger.Debug("Logging out of the safety option module because the user has just taken the drive online but the offline and module logins are different.");
                        IsProjectLoggedIn = false;
                    }
                }

                // A calculation in progress when going online is waited for and then rerun.
                if (this._refreshingOfflineSignature)
                {
                    this.RefreshOfflineConfigurationSignatureAsync(force: true);
                }

                this.RefreshOnlineConfigurationChecksum();
            }
        }

        /// <summary>
        /// Called when the <see cref="IOption"/> has been identified as going offline.
        /// </summary>
        private void Offline()
        {
            Logger.Info("Online state is Offline");

            // A logout is attempted only while comms are running. Comms are released afterwards
            // either way.
            if (this.Comms != null && this.Comms.Status == T_STATUS.OK)
            {
                if (this.IsModuleLoggedIn)
                {
                    this.OnlineLogout();
                }

                this.Comms.Release();
            }

            this.InitialiseIsIdentified(OnlineState.Offline);

            // The online signature and the match flag are reset so that no stale online state
            // remains after going offline.
            this.OnlineConfigurationSignature = 0;
            this.IsConfigurationMatched = false;
            this._commsLost = false;

            if (this.SetupMenuManager.SafetyModeParameter != null)
            {
                this.SetupMenuManager.SafetyModeParameter.SetMonitoring(this, false);
            }

            if (this._loginStatusParameter != null)
            {
                this._loginStatusParameter.SetMonitoring(this, false);
            }

            foreach (IParameter param in this.SetupMenuManager.ConfigSignatureParameters)
            {
                param.SetMonitoring(this, false);
            }
        }

        /// <summary>
        /// Defaults unused functions
        /// </summary>
        /// <param name="option"></param>
        /// <param name="mainViewModel"></param>
        private void DefaultUnusedFunctions(IOption option, SetupMainViewModel mainViewModel)
        {
            var parameters = option.ParameterSearch("Group==UNUSED_FUNCTION");

            foreach (IParameter parameter in parameters)
            {
                // Functions are grouped in blocks of 100 parameter numbers. For example, an
                // UNUSED_FUNCTION marker numbered 347 defaults every eligible parameter numbered
                // 300 to 399 in the same menu.
                int menuMin = parameter.Number / 100 * 100;
                int menuMax = menuMin + 99;

                int menuNumber = parameter.MenuNumber;
                IMenu menu = option.Menu(menuNumber);
                if (menu != null)
                {
                    foreach (IParameter curPar in menu.Parameters)
                    {
                        if (curPar != null && curPar.Number >= menuMin && curPar.Number <= menuMax && !curPar.NoDefault && curPar.Writeable)
                        {
                            ISafetyParameter curParSafety = mainViewModel.ParameterFactory.GenerateSafetyParameter(curPar.Name);
                            if (curParSafety == null)
                            {
                                Logger.Error("Could not find parameter " + curPar.Name);
                            }

                            if (curParSafety != null && curParSafety.Value != curParSafety.Default)
                            {
                                Logger.Info("Defaulting UNUSED_FUNCTION parameter " + curPar.Name);
                                curParSafety.Value = curParSafety.Default;
                            }
                        }
                    }
                }
                else
                {
                    Logger.Error("Could not find menu number " + menuNumber);
                }
            }
        }

        /// <summary>
        /// Defaults unused parameters
        /// </summary>
        /// <param name="option"></param>
        /// <param name="mainViewModel"></param>
        private void DefaultUnusedParameters(IOption option, SetupMainViewModel mainViewModel)
        {
            var parameters = option.ParameterSearch("Group==UNUSED_PARAMETER");
            foreach (IParameter parameter in parameters)
            {
                if (parameter != null && !parameter.NoDefault && parameter.Writeable)
                {
                    ISafetyParameter curParSafety = mainViewModel.ParameterFactory.GenerateSafetyParameter(parameter.Name);
                    if (curParSafety == null)
                    {
                        Logger.Error("Could not find parameter " + parameter.Name);
                    }

                    if (curParSafety != null && curParSafety.Value != curParSafety.Default)
                    {
                        Logger.Info("Defaulting UNUSED_PARAMETER " + parameter.Name);
                        curParSafety.Value = curParSafety.Default;
                    }
                }
            }
        }

        /// <summary>
        /// Defaults non-visible functions
        /// </summary>
        /// <param name="option"></param>
        /// <param name="mainViewModel"></param>
        private void DefaultNonVisibleFunctions(IOption option, SetupMainViewModel mainViewModel)
        {
            var parameters = option.ParameterSearch("Visible==0");
            foreach (IParameter parameter in parameters)
            {
                if (!parameter.NoDefault && parameter.Writeable)
                {
                    ISafetyParameter curParSafety = mainViewModel.ParameterFactory.GenerateSafetyParameter(parameter.Name);
                    if (curParSafety == null)
                    {
                        Logger.Error("Could not find parameter " + parameter.Name);
                    }

                    if (curParSafety != null && curParSafety.Value != curParSafety.Default)
                    {
                        Logger.Info("Defaulting NON-VISIBLE parameter " + parameter.Name);
                        curParSafety.Value = curParSafety.Default;
                    }
                }
            }
        }

        /// <summary>
        /// The test database distributed to the C# module may encounter discrepancies due to deployment operations, 
        /// validation that the databases are aligned at runtime
        /// </summary>
        /// <returns>Flags whether db discrepancies are found.</returns>
        private bool ExecuteDatabaseIntegrityCheck()
        {
            var result = SafetyComponent.GetDifferences(out DifferenceWrapper[] differences, null, null);

            if (!result.IsSuccess) {
                Logger.Warn($"Failed database integrity check because GetDifferences failed with result {result.ErrorDescription}.");
                MessageDialog.Error(SR.DatabaseIntegrityCheck_FailedDescription,
                                    SR.DatabaseIntegrityCheck_Failed);
                return false;
            }

            int nDatabaseParameters = 0;
            foreach (IMenu menu in this.SafetyOption.Menus) {
                nDatabaseParameters += menu.ParameterNumbers.Count();
            }

            // The DLL must report exactly one entry per parameter in the option menus before the
            // entries are compared one by one.
            if (differences.Length != nDatabaseParameters) {
                Logger.Warn($"Failed database integrity check because the Safety DLL contains {differences.Length} parameters but the option module database contains {nDatabaseParameters} parameters.");
                MessageDialog.Error(SR.DatabaseIntegrityCheck_FailedDescription,
                                    SR.DatabaseIntegrityCheck_Failed);
                return false;
            }

            var result_ = true;
            foreach (DifferenceWrapper difference in differences)
            {
                IParameter parameter = this.SafetyOption.Parameter(difference.Difference.MenuNumber, difference.Difference.ParNumber);
                // Maximum, minimum and default are compared as fixed-point values. A parameter the
                // option lacks also fails the check.
                if (parameter == null
                    || parameter.Maximum.FixedPointValue != difference.Difference.ParMax
                    || parameter.Minimum.FixedPointValue != difference.Difference.ParMin
                    || parameter.Default.FixedPointValue != difference.Difference.ParDefault) {
                    
                    Logger.Warn($"Failed database integrity check because of a discrepancy in parameter {difference.Difference.MenuNumber}.{difference.Difference.ParNumber}.");
                    result_ = false;
                }
            }

            if (!result_) {
                MessageDialog.Error(SR.DatabaseIntegrityCheck_FailedDescription,
                                    SR.DatabaseIntegrityCheck_Failed);
            }

            return result_;
        }

        /// <summary>
        /// Verifies each parameter to ensure it is within and not outside of the minimum and maximum values.  If this is not the case, then an error message will be logged.
        /// </summary>
        private void VerifyParameterValuesAgainstMinMax()
        {
            if (this.SafetyOption == null)
            {
                return;
            }

            var invalidValueCount = 0;
            foreach (IParameter parameter in this.SafetyOption.Parameters)
            {
                // The limits are checked as doubles. Any out-of-range value produces a single
                // warning dialog.
                if ((double)parameter.Value < (double)parameter.Minimum || (double)parameter.Value > (double)parameter.Maximum)
                {
                    invalidValueCount++;
                    Logger.Warn(string.Format("Parameter {0} has value {1} which is not within the minimum ({2}) and maximum ({3}) values.", parameter.Identifier, parameter.Value, parameter.Minimum, parameter.Maximum));
                }
            }

            if (invalidValueCount > 0)
            {
                string message = string.Format("{0} parameter(s) have values which are not within the minimum-maximum range, which could be because the project has been modified outside of Connect.", invalidValueCount);
                Logger.Error(message);
                MessageDialog.Warning(SR.WarningMessage_ConfigurationModifiedExternally);
            }
        }

        /// <summary>
        /// Verifies the Project with CRC, value is stored in the project during upload.
        /// Handles all cases, in no case is we were expecting to see a CRC value, report a error to the User.
        /// </summary>
        private void VerifyProjectCRC()
        {
            string crcInFile;

            try
            {
                // Getting OfflineOption in case we are online.
                crcInFile = this.SafetyOption.OfflineOption?.GetPropertyValue(SafetyManager.ConfigSignaturePropertyName);
            }
            catch (Exception)
            {
                Logger.Warn("Safety signature property not present in the project file.");
                return;
            }

            if (string.IsNullOrEmpty(crcInFile))
            {
                Logger.Warn("Unable to read CRC from file");
                return;
            }

            if (!ulong.TryParse(crcInFile, out ulong crcFromFile))
            {
                Logger.Error("Unable to parse CRC from file, CRC : " + crcInFile);
                return;
            }

            if (!this.CalculateOfflineCRC(out ulong offlineCRC))
            {
                return;
            }

            if (offlineCRC != crcFromFile)
            {
                Logger.Error($"Configuration Mismatch! project has been modified outside of Connect. Offline Project {offlineCRC}, Online Project {crcFromFile}");
                MessageDialog.Warning(SR.WarningMessage_ConfigurationModifiedExternally);
            }
        }

        private void VerifyUserUnitConfigurationIntegrity()
        {
            // If the integrity check fails, every user unit of the option is removed and the
            // integrity record is rewritten.
            if (UserUnitsIntegrity.CheckForDevice(this.SafetyOption))
            {
                return;
            }

            MessageDialog.Warning(SR.WarningMessage_UserUnitConfigurationHasBeenCorrupted);

            var userUnitManager = IoC.GetInstance<IUserUnitManager>();
            foreach (var userUnit in userUnitManager.GetUserUnits(this.SafetyOption))
            {
                userUnitManager.Remove(this.SafetyOption, userUnit.Id);
            }
            userUnitManager.SaveChanges(this.SafetyOption);
            UserUnitsIntegrity.UpdateDevice(this.SafetyOption);
        }

        /// <summary>
        /// Checks if the safety module version is supported and shows a warning to the user if it is not.
        /// </summary>
        private void VerifyModuleVersionSupport()
        {
            if (this.MinimumVersionIsSatisfied)
            {
                return;
            }

            MessageDialog.Warning(SR.WarningMessage_ModuleVersionIsNotSupported);
        }

        /// <summary>
        /// Update user parameters were possible so they are in sync with the drive because the drive configuration determines how system parameters in AUS update.
        /// </summary>
        private void SynchroniseOfflineConfigurationValues()
        {
            if (this.SafetyOption.IsOnline && this.SafetyOption.OfflineOption != null)
            {
                Logger.Info("Synchronising offline values");
                var slotPair = this.SafetyOption.OfflineOption;

                foreach (IParameter parameter in this.SafetyOption.Parameters)
                {
                    // Only writeable, cloneable parameters are copied, matched by name. Names
                    // missing offline are skipped.
                    if (parameter.Writeable && parameter.Cloneable)
                    {
                        IParameter offlineParameter = slotPair.Parameter(parameter.Name);
                        offlineParameter?.SetValue(parameter.Value);
                    }
                }
            }
        }

        private void OnLoginStatusParameter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(IParameter.Value))
            {
                return;
            }

            if (!this.IsOnline || !(sender is IParameter parameter))
            {
                return;
            }

            PValue value = parameter.Value;

            if (value.StatusOk)
            {
                // Module login follows the drive's parameter only while online. Readings without
                // OK status are ignored.
                this.IsModuleLoggedIn = value.AsBool;
            }
        }

        /// <summary>
        /// Handles the property changed event for signature parameters.
        /// </summary>
        /// <remarks>
        /// Adding this event handler keeps the drive configuration signature updated when config parameters are modified.
        /// </remarks>
        private void OnSignatureParameter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IParameter.Value))
            {
                var param = sender as IParameter;

                if (param != null)
                {
                    if (param.Value.StatusOk)
                    {
                        Logger.Trace($"Parameter {param.Identifier} has value {param.Value}, status={param.Value.Status}.");
                        // Any one of the four signature parameters changing triggers a full
                        // re-read of all four.
                        this.RefreshOnlineConfigurationChecksum();
                    }
                }
            }
        }

        /// <summary>
        /// Internal async call to periodically refresh offline CRC,
        /// in the case that it is changed in the options modal and
        /// a save has not been performed.
        /// </summary>
        private void RefreshOfflineConfigurationSignatureAsync(bool force = false)
        {
            // Without force, a refresh already in progress is left to finish and this request is
            // dropped. With force, the caller blocks until the running task ends and then starts a
            // new one, so the result reflects the current state.
            if (this._refreshOfflineCrcTask != null && !this._refreshOfflineCrcTask.IsCompleted)
            {
                if (!force)
                {
                    return;
                }
                else
                {
                    Logger.Debug("Waiting to recalculate CRC");
                    this._refreshOfflineCrcTask.Wait();
                }
            }

            // The refresh runs on a thread-pool task. The setter it reaches, including
            // ConfigurationSignatureChanged and the property write, therefore runs off the UI
            // thread.
            this._refreshOfflineCrcTask = Task.Factory.StartNew(() => { this.RefreshOfflineConfigurationSignature(); });
        }

        /// <summary>
        /// Refreshes the offline configuration signature using an offline instance of the device .d2s file
        /// </summary>
        private void RefreshOfflineConfigurationSignature()
        {
            // This guards against a second calculation overlapping the first. The flag is also
            // read by Online() to decide whether to force a fresh calculation.
            if (this._refreshingOfflineSignature)
            {
                return;
            }

            this._refreshingOfflineSignature = true;

            Logger.Debug("Calculating offline signature");

            // get the offline configuration CRC based on the program CID
            if (this.CalculateOfflineCRC(out ulong crc))
            {
                 this.OfflineConfigurationSignature = crc;
            }

            this._refreshingOfflineSignature = false;
        }

        private bool CalculateOfflineCRC(out ulong crc)
        {
            crc = 0;

            IOption offlineSafetyOption = this.SafetyOption.OfflineOption;
            var provider = offlineSafetyOption?.ValueProvider as IFileSlotData;
            // The calculation needs the offline instance with a file-backed value provider. It
            // clears the refreshing flag itself on failure, so a later refresh is not blocked.
            if (offlineSafetyOption == null || offlineSafetyOption.IsOnline || provider == null)
            {
                Logger.Error("Unable to calculate config CRC as option is invalid");
                this._refreshingOfflineSignature = false;
                return false;
            }

            string tempFilename = Path.GetTempFileName();
            
            try
            {
                var rpf = RawParameterFile.CreateFromParameters(provider, RawParameterFileType.RPF, offlineSafetyOption);
                rpf.Write(tempFilename);

                Logger.Debug("Created raw parameter file containing {0} parameters at {1}", rpf.NumberOfParameters, tempFilename);
            }
            catch (InvalidOperationException)
            {
                // Failed to generate valid config CRC, likely due to drive being reset just as we tried to read parameters.
                // Unlikely to happen naturally unless our code mistakenly reads a parameter.
                // When this happens, config CRC parameters will be not OK, and we will break if we try to read an invalid file,
                // which makes anything downstream of the CRC a pain to verify as the drive returns partial/default values instead.
    
                Logger.Warn("Problem getting data for CRC calculation, will retry");

                // This path returns true with crc still 0. The caller then stores 0, and because 0
                // marks the offline signature as not calculated, the next read of
                // OfflineConfigurationSignature starts another attempt.
                Thread.Sleep(250);
                return true;
            }
            
            // get configuration block bytes from the slot memory
            var allConfigData = File.ReadAllBytes(tempFilename);
            File.Delete(tempFilename);

            Logger.Debug($"RPF contains {allConfigData.Length} bytes");
            // The configuration is padded with zero bytes up to 17408 bytes before encryption. For
            // example, a 10000-byte file gains 7408 zero bytes. Longer data is passed through
            // unchanged.
            if (allConfigData.Length < 17408)
            {
                // Need at least the configuration data size for the Safety processor to check it.
                // Extra data is not checked anyway - the checksum is the CRC of the first configuration data bytes only.
                Logger.Debug($"Extending RPF array to {17408} bytes");
                System.Array.Resize(ref allConfigData, 17408);
            }

            // calculate offline configuration checksum based on the program CID
            var rawConfig = new RawConfigWrapper(allConfigData);
            // The signature depends on the current LidWrapper as well as the configuration bytes.
            // Changing the login therefore changes the offline signature.
            var encryptResult = this.SafetyComponent.Encrypt(rawConfig, this.LidWrapper, out ExtendedConfigWrapper extendedConfigWrapper);
            if (encryptResult != EncryptResult.Success)
            {
                Logger.Warn("Failed to encrypt configuration data block because {0}", encryptResult);
                return false;
            }

            crc = extendedConfigWrapper.Signature;
            Logger.Info($"Configuration CRC is {crc:x}");
            return true;
        }
        internal const string ConfigSignaturePropertyName = "Safety.Signature";
        internal const string VerifiedSignaturePropertyName = "Safety.VerifiedSignature";
        internal const string SignedOffSignaturePropertyName = "Safety.SignedOffSignature";
        internal const string LastDownloadPropertyName = "Safety.LastDownload";
        internal const string VerificationSuccessfulPropertyName = "Safety.VerificationSuccessful";
        internal const string EncoderAveragingSizePropertyName = "Safety.EncoderAveragingSize";
        internal const string WorstCaseExecutionDurationPropertyName = "Safety.WorstCaseExecutionDuration";

        /// <summary>
        /// Refreshes the online configuration signature.
        /// Returns false if the option is offline or the signature parameters could not be read.
        /// </summary>
        public bool RefreshOnlineConfigurationChecksum()
        {
            if (!this.IsOnline)
            {
                return false;
            }

            Logger.Debug("Refreshing online configuration signature.");
            // The signature is only rebuilt when exactly four signature parameters exist and all
            // four read back OK. Otherwise the cached online signature is left unchanged.
            if (this.SetupMenuManager?.ConfigSignatureParameters?.Length == 4)
            {
                var readOperations = this.SetupMenuManager.ConfigSignatureParameters.Select(p => new ParameterNumber(p)).ToArray();
                ValueList results = this.ParentDrive.ValueProvider.GetValues(readOperations);
                if (results.OverallStatus == ValueStatus.Ok)
                {
                    // The four signature parameters are combined most significant first, 16 bits
                    // apart. For example, 0x1234, 0x5678, 0x9ABC and 0xDEF0 give
                    // 0x123456789ABCDEF0. The parts are added rather than ORed, so each read value
                    // must fit in 16 bits or it overlaps the next part.
                    this.OnlineConfigurationSignature =
                         (results[0].AsULong << 48)
                        + (results[1].AsULong << 32)
                        + ((ulong)results[2].AsUInt << 16)
                        + results[3].AsUInt;
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
