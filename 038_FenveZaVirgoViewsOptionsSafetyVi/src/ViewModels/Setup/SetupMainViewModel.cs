/*
 * Backs the Safety Setup screen of a safety option device by building one child view model per
 * setup area and coordinating them. The constructor creates the children. InitialiseMain first
 * restores from a backup file where needed, then initialises each child with this instance.
 * PostInitialise finishes each child, hooks change events that rerun Validate, and marks setup
 * complete. Validate fills WarningMessages and InformationMessages from the worst-case execution
 * time and the drive firmware checks. The class also loads and saves macro files, commits
 * user-modified parameters through the safety manager (login check, pre-save, commit, backup,
 * post-save), and unhooks and disposes everything in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Core;
using FenveZa.Data;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.PropertyCollection;
using FenveZa.Services.UI.Views;
using FenveZa.Services.UI.Workspace;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Contracts;
using FenveZa.Virgo.Views.Options.OptionViewCommon.ViewModels;
using FenveZa.Virgo.Views.Options.SafetyViews.DeviceCompatibility;
using FenveZa.Virgo.Views.Options.SafetyViews.Extensions;
using FenveZa.Virgo.Views.Options.SafetyViews.Functions;
using FenveZa.Virgo.Views.Options.SafetyViews.InputsOutputs;
using FenveZa.Virgo.Views.Options.SafetyViews.NetworkConfigurations;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Factories;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup
{
    /// <summary>
    /// View model for Safety Setup 
    /// </summary>
    [ExportDriveView("Virgo.Views.Options.SafetyViews.SafetySetup")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public sealed class SetupMainViewModel : MainViewModel, ICommitData3
    {
        /// <summary>
        /// One logger shared by every instance of this view model.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Backing field for SelectedTab, holding the WPF tab currently shown.
        /// </summary>
        private TabItem _selectedTab;
        /// <summary>
        /// Created on the first ValidateExecutionTime call and reused by later validations.
        /// </summary>
        private FunctionExecutionDurationCalculator _functionDurationCalculator;
        /// <summary>
        /// Drive mode seen last, captured in PostInitialise and refreshed on each Mode change, so
        /// the handler can compare the previous mode with the new one.
        /// </summary>
        private IMode _driveMode;

        /// <summary>
        /// Filled by MEF; Value is only read when a drive mode change into or out of Install needs
        /// to close this view.
        /// </summary>
        [Import("Virgo.Activity.Project.WorkspaceManager", typeof(IWorkspaceManager))]
        private Lazy<IWorkspaceManager> _workspaceManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="SetupMainViewModel" /> class.
        /// </summary>
        public SetupMainViewModel()
        {
            // Only the child view models are built here; this constructor neither satisfies
            // imports nor assigns ViewDevice.
            CreateSubViews();
        }

        /// <summary>
        /// Initializes a new instance of the SetupMainViewModel class.
        /// </summary>
        internal SetupMainViewModel(IDevice safetyOption)
        {
            // Imports are satisfied first so that _workspaceManager is ready before any drive
            // event can reach the mode handler.
            IoC.SatisfyImports(this);
            ViewDevice = safetyOption;
            // The children are created but not yet initialised; InitialiseMain passes this
            // instance to each of them later.
            CreateSubViews();
        }

        /// <summary>
        /// Each child view model below is created in CreateSubViews, initialised in InitialiseMain,
        /// post-initialised in PostInitialise, and disposed and set to null in Dispose.
        /// </summary>
        public NetworkViewModel NetworkSetup { get; private set; }

        public InputsViewModel InputsSetup { get; private set; }

        public FunctionsViewModel FunctionsSetup { get; private set; }

        public EncoderViewModel EncoderSetup { get; private set; }

        public OutputsViewModel OutputsSetup { get; private set; }

        public SystemViewModel SystemSetup { get; private set; }

        public ScopeViewModel ScopeSetup { get; private set; }

        /// <summary>
        /// Stays null until InitialiseMain reaches its try block, so LoadFromMacroFile and
        /// CheckMissingViewParameters depend on a successful initialisation.
        /// </summary>
        internal ParameterFactory ParameterFactory { get; private set; }

        /// <summary>
        /// Created with the child view models and disposed with this instance passed in, but unlike
        /// them it is not set to null in Dispose.
        /// </summary>
        internal InputOutputManager InputOutputManager { get; private set; }

        /// <summary>
        /// Becomes true only at the end of a PostInitialise that passed the database sync check.
        /// </summary>
        internal bool PostInitialiseIsComplete { get; private set; }

        /// <summary>
        /// Null whenever ViewDevice is not an IOption, which makes ParentDrive null as well.
        /// </summary>
        public IOption SafetyOption => ViewDevice as IOption;

        public IDrive ParentDrive => SafetyOption?.ParentDrive;

        /// <summary>
        /// Serves as the gate for InitialiseMain, PostInitialise, Dispose and IsDataModified. With
        /// no parent drive it logs and reports false. Otherwise it asks the safety manager, and the
        /// null-coalescing turns a missing answer into false.
        /// </summary>
        public bool AreDatabasesSynced
        {
            get
            {
                if (SafetyOption.ParentDrive == null)
                {
                    Logger.Warn("Omitting AreDatabasesSynced check because SafetyOption.ParentDrive is null.");
                    return false;
                }

                return SafetyOption?.SafetyManager().AreDatabasesSynced ?? false;
            }
        }

        /// <summary>
        /// Cleared and refilled on each Validate call by the execution time and firmware checks.
        /// </summary>
        public ObservableCollection<string> WarningMessages { get; } = new ObservableCollection<string>();

        public ObservableCollection<string> InformationMessages { get; } = new ObservableCollection<string>();

        /// <summary>
        /// Replaces every child and the input/output manager with new instances; it does not
        /// dispose any instances it replaces.
        /// </summary>
        internal void CreateSubViews()
        {
            NetworkSetup = new NetworkViewModel();
            InputsSetup = new InputsViewModel();
            OutputsSetup = new OutputsViewModel();
            EncoderSetup = new EncoderViewModel();
            SystemSetup = new SystemViewModel();
            FunctionsSetup = new FunctionsViewModel();
            ScopeSetup = new ScopeViewModel();
            InputOutputManager = new InputOutputManager();
        }

        protected override void InitialiseMain()
        {
            // When the databases are not synced nothing below runs: ParameterFactory stays null,
            // the children stay uninitialised, no CollectionChanged handler is attached and
            // EnableUserUnits is left unset.
            if (!AreDatabasesSynced)
            {
                Logger.Warn("Exiting from initialisation of setup main view model because databases are not synced.");
                return;
            }

            Logger.Info("Initialising setup main view model");

            try
            {
                // Created first inside the try block so it is in place for the rest of this method
                // and for later macro loads.
                ParameterFactory = new OptionParameterFactory(this);

                SafetyManager safetyManager = SafetyOption.SafetyManager();

                // The backup is handled before any child view model is initialised.
                if (safetyManager.BackupFileLoadRequired())
                {
                    var loadStatus = safetyManager.LoadFromBackupFile();

                    // A mismatched or invalid MiS backup file is of no use to the user, we need to delete it and regenerate with the same data that
                    // is contained in the FSATR safety backup file.
                    if (loadStatus == ParameterFileStatus.ErrFileMismatch || loadStatus == ParameterFileStatus.InvalidFormat)
                    {
                        // Only the mismatch and invalid-format statuses cause a rewrite; any other
                        // load status falls through and initialisation goes on. A failed rewrite
                        // throws FileNotFoundException, which the catch below logs and rethrows.
                        if (safetyManager.SaveToBackupFile() != ParameterFileStatus.Ok)
                        {
                            Logger.Warn("Unable to create MiS backup file");
                            throw new FileNotFoundException("Unable to create MiS backup file");
                        }
                    }
                }

                // Children are initialised in this fixed order, each given this instance;
                // SystemSetup has to be initialised before UpdateSystemResetInputs reads its reset
                // selector.
                NetworkSetup.Initialise(this);

                SystemSetup.Initialise(this);
                InputsSetup.Initialise(this);
                OutputsSetup.Initialise(this);

                EncoderSetup.Initialise(this);
                FunctionsSetup.Initialise(this);
                ScopeSetup.Initialise(this);
                InputOutputManager.Initialise(this);

                // Input selectors already in ViewParameters receive the system reset selector now;
                // the CollectionChanged handler hooked next covers selectors added afterwards.
                UpdateSystemResetInputs(ViewParameters);
                ViewParameters.CollectionChanged += OnViewParameters_CollectionChanged;

                Logger.Info("Initialised setup main view model");
            }
            catch (Exception ex)
            {
                // The exception is rethrown after logging, so EnableUserUnits is not set on
                // failure.
                Logger.Error("Initialised setup main view model failed, {0}", ex.Message);
                throw;
            }

            // Reached only when the whole try block succeeded.
            EnableUserUnits = true;
        }

        protected override void PostInitialise()
        {
            if (!AreDatabasesSynced)
            {
                Logger.Warn("Exiting from post initialisation of setup main view model because databases are not synced.");
                return;
            }

            // Post-initialisation runs in an order that differs from the initialisation order in
            // InitialiseMain.
            NetworkSetup.PostInitialise();
            InputsSetup.PostInitialise();
            OutputsSetup.PostInitialise();
            EncoderSetup.PostInitialise();
            SystemSetup.PostInitialise();
            FunctionsSetup.PostInitialise();
            ScopeSetup.PostInitialise();

            // These handlers are attached only after every child has post-initialised, so changes
            // raised during those calls do not trigger Validate.
            NetworkSetup.PropertyChanged += OnNetworkSetup_PropertyChanged;
            EncoderSetup.EncoderTypeChanged += OnEncoderTypeChanged;
            FunctionsSetup.FunctionsChanged += OnFunctionSetupOnFunctionsChanged;

            // Inputs tile will throw a ConnectionsChanged event on initialisation (will not have called post initialise, yet)
            InputOutputManager.ConnectionsChanged += OnInputOutputManagerConnectionsChanged;
            // Because the handler was attached just before this call, any ConnectionsChanged
            // raised inside it runs Validate while PostInitialiseIsComplete is still false.
            InputOutputManager.PostInitialise();

            // Without an IOption device or a parent drive, no mode handler is attached and
            // _driveMode stays null.
            if (ViewDevice is IOption option)
            {
                IDrive drive = option.ParentDrive;
                if (drive != null)
                {
                    _driveMode = drive.Mode;
                    drive.PropertyChanged += OnParentDrive_PropertyChanged;
                }
            }

            // The first validation fills the message collections before setup is marked complete.
            Validate();
            PostInitialiseIsComplete = true;
        }

        private void InitialiseExecutionDurationCalculator()
        {
            // The calculator is bound to whichever SafetyOption is current at the time of its
            // first use.
            _functionDurationCalculator = new FunctionExecutionDurationCalculator(SafetyOption);
        }

        private void SaveExecutionDurationToModuleProperty(TimeSpan executionDuration)
        {
            // Converts timespan to a well-formatted string.
            var executionDurationString = XmlConvert.ToString(executionDuration);

            // XmlConvert writes an ISO 8601 duration, so for example 850 microseconds is stored as
            // PT0.00085S.
            Logger.Debug($"Updating persistant property 'Safety.WorstCaseExecutionDuration' to '{executionDurationString}'");
            SafetyOption.SetProperty("Safety.WorstCaseExecutionDuration", executionDurationString, true);
        }

        public override void Dispose()
        {
            // Only base disposal runs here, mirroring InitialiseMain and PostInitialise, which
            // attach their handlers only when the same check passes.
            if (!AreDatabasesSynced)
            {
                base.Dispose();
                Logger.Warn("Exiting from disposal of setup main view model because databases are not synced.");
                return;
            }

            // The null checks let a second Dispose call, made after the properties below are
            // cleared, skip these steps.
            if (NetworkSetup != null)
            {
                NetworkSetup.PropertyChanged -= OnNetworkSetup_PropertyChanged;
            }

            if (EncoderSetup != null)
            {
                EncoderSetup.EncoderTypeChanged -= OnEncoderTypeChanged;
            }

            if (FunctionsSetup != null)
            {
                FunctionsSetup.FunctionsChanged -= OnFunctionSetupOnFunctionsChanged;
            }

            if (InputOutputManager != null)
            {
                InputOutputManager.ConnectionsChanged -= OnInputOutputManagerConnectionsChanged;
            }

            if (ViewParameters != null)
            {
                ViewParameters.CollectionChanged -= OnViewParameters_CollectionChanged;
            }

            ViewParameters?.Clear(); // Clear this first to stop PropertyChanged events on Items being signalled on this thread.

            // The drive handler is removed before the children are disposed, so a late mode or
            // firmware change cannot run Validate against disposed children.
            IDrive drive = (ViewDevice as IOption)?.ParentDrive;
            if (drive != null)
            {
                drive.PropertyChanged -= OnParentDrive_PropertyChanged;
            }

            // Every child is disposed before being cleared; the input/output manager is handed
            // this instance for its own unhooking.
            NetworkSetup?.Dispose();
            InputsSetup?.Dispose();
            OutputsSetup?.Dispose();
            ScopeSetup?.Dispose();
            FunctionsSetup?.Dispose();
            SystemSetup?.Dispose();
            EncoderSetup?.Dispose();
            InputOutputManager?.Dispose(this);

            // Clearing the references makes later reads and a repeated Dispose see null.
            // InputOutputManager is disposed above but left assigned.
            NetworkSetup = null;
            InputsSetup = null;
            OutputsSetup = null;
            ScopeSetup = null;
            FunctionsSetup = null;
            SystemSetup = null;
            EncoderSetup = null;
            // Clearing through the setter calls RefreshHelp with no selected view model, so
            // nothing is refreshed, and still raises the SelectedViewModel change.
            SelectedTab = null;
            base.Dispose();
        }

        public TabItem SelectedTab
        {
            get => _selectedTab;
            set
            {
                // The setter does not compare the old and new values, so assigning the same tab
                // again still refreshes help and can rework the system setup.
                _selectedTab = value;
                RefreshHelp();

                // Selecting the tab whose DataContext is a SystemViewModel, matched by full type
                // name, recomputes the alarm-present override before the new view model is
                // announced.
                if (_selectedTab != null && _selectedTab.DataContext.GetType().FullName == typeof(SystemViewModel).FullName)
                {
                    ReworkSystemSetup();
                }

                // SelectedViewModel has no field of its own and is derived from SelectedTab, so
                // its change notification is raised here.
                RaisePropertyChanged(() => SelectedViewModel);
            }
        }

        /// <summary>
        /// This reads the DataContext of the tab's Content, not of the tab itself, which is what
        /// the SelectedTab setter checks.
        /// </summary>
        public SetupViewModelBase SelectedViewModel
        {
            get
            {
                SetupViewModelBase viewModel = null;
                if (SelectedTab != null)
                {
                    if (SelectedTab.Content is FrameworkElement tab)
                    {
                        viewModel = tab.DataContext as SetupViewModelBase;
                    }
                }

                return viewModel;
            }
        }

        private void UpdateSystemResetInputs(IEnumerable<IParameter> parameters)
        {
            // Does nothing before SystemSetup exists or before it exposes a reset selector;
            // otherwise every InputSelectorParameter among the given parameters receives that
            // selector.
            if (SystemSetup == null)
            {
                return;
            }

            var resetSystemParameter = SystemSetup.SystemResetSelectorParameter;
            if (resetSystemParameter == null)
            {
                return;
            }

            foreach (InputSelectorParameter inputSelectorParameter in parameters.OfType<InputSelectorParameter>())
            {
                inputSelectorParameter.UpdateSystemResetInputs(resetSystemParameter);
            }
        }

        /// <summary>
        /// Load old parameters from a macro file
        /// </summary>
        /// <param name="filename">file name</param>
        /// <returns>resulting load code</returns>
        public ParameterFileStatus LoadFromMacroFile(string filename)
        {
            // A load status other than Ok is returned unchanged, and no view parameter is touched.
            ParameterFileStatus loadCode;
            ParameterFile file = new ParameterFile();
            loadCode = file.Load(filename);
            if (loadCode == ParameterFileStatus.Ok)
            {
                var viewDevice = ViewDevice as IOption;
                // The family check comes before any defaulting, so a file from another family
                // leaves the view parameters exactly as they were.
                if (file.Classifier.Family.Value != viewDevice.Classifier.Family.Value)
                {
                    return ParameterFileStatus.ErrFamilyMismatch;
                }

                // Clear down the Safety Parameters in this option's view model, but only if their MenuNumber is in the range 6-92 inclusive.
                // DO NOT default parameters outside of this range because that would default the Encoder parameters which cannot be loaded via macro files.
                foreach (ISafetyParameter viewParameter in ViewParameters.OfType<ISafetyParameter>())
                {
                    // Parameters already at their default, or not writable, are skipped.
                    if (viewParameter != null &&
                        viewParameter.Writeable &&
                        viewParameter.Value != viewParameter.Default)
                    {
                        var iMenu = viewParameter.MenuNumber;
                        // Suitable range of Menus for Safety parameters.
                        if (iMenu >= (int)SafetyMenu.CustomList &&
                            iMenu <= (int)SafetyMenu.FunctionConf &&
                            iMenu != (int)SafetyMenu.BasicConfig) // Need to exclude menu Basic Config
                        {
                            viewParameter.DefaultValue();
                        }
                    }
                }

                // Each file entry is found on the device by menu and parameter number, then
                // matched to a view parameter by name; entries with no device parameter are
                // ignored.
                foreach (var parameter in file.Parameters)
                {
                    IParameter deviceParameter = viewDevice.Parameter(parameter.MenuNumber, parameter.Number);
                    if (deviceParameter != null)
                    {
                        var name = deviceParameter.Name;
                        ISafetyParameter viewParameter = ViewParameters.FirstOrDefault(x => x.Name == deviceParameter.Name) as ISafetyParameter;
                        if (viewParameter != null)
                        {
                            // Only set when the view parameter's current value doesnt match
                            if (parameter.Value != viewParameter.Value)
                            {
                                // The value is assigned only when it differs, which avoids a write
                                // when the view already holds the file's value.
                                viewParameter.Value = parameter.Value;
                            }
                        }
                        else
                        {
                            // Generate the Safety Parameter from Name
                            viewParameter = ParameterFactory.GenerateSafetyParameter(name);
                            // If the factory cannot generate the parameter, the file's value for
                            // it is dropped without any report.
                            if (viewParameter != null)
                            {
                                if (parameter.Value != viewParameter.Value)
                                {
                                    viewParameter.Value = parameter.Value;
                                }
                            }
                        }
                    }
                }
            }

            // Ok is returned even when some file entries were skipped above.
            return loadCode;
        }

        /// <summary>
        /// Save current set of parameters to a macro file.
        /// </summary>
        /// <param name="filename">File to save</param>
        /// <param name="allParameters">Save all parameters or just changed values.</param>
        /// <returns></returns>
        public ParameterFileStatus SaveToMacroFile(string filename, bool allParameters = false)
        {
            // SaveToMacroFile creates the file and then copies the device's classifier, mode,
            // region and model into it, so a later LoadFromMacroFile can check its family.
            var viewDevice = ViewDevice as IOption;
            ParameterFile file = new ParameterFile();
            file.FileType = ParameterFileType.Macro;
            file.Create(filename);

            file.Classifier = viewDevice.Classifier;
            file.Mode = viewDevice.Mode;
            file.Region = viewDevice.Region;
            file.Model = viewDevice.Model;

            // With allParameters true every safety parameter is written. Otherwise only writable
            // ones are written, whether or not they differ from default, unlike
            // SaveConfigurationProfile.
            foreach (ISafetyParameter viewParameter in ViewParameters.OfType<ISafetyParameter>())
            {
                if (allParameters)
                {
                    file.AddParameter(viewParameter);
                }
                else if (viewParameter.Writeable)
                {
                    file.AddParameter(viewParameter);
                }
            }

            // The returned status comes only from Save; the result of Create above is not checked.
            return file.Save();
        }

        /// <summary>
        /// Save current configuration profile.
        /// </summary>
        /// <param name="filename">File to save</param>
        /// <returns></returns>
        public ParameterFileStatus SaveConfigurationProfile(string filename)
        {
            // A configuration profile uses the same macro file type and identity fields as
            // SaveToMacroFile; only the parameter filter below differs.
            var viewDevice = ViewDevice as IOption;
            ParameterFile file = new ParameterFile();
            file.FileType = ParameterFileType.Macro;
            file.Create(filename);

            file.Classifier = viewDevice.Classifier;
            file.Mode = viewDevice.Mode;
            file.Region = viewDevice.Region;
            file.Model = viewDevice.Model;

            foreach (ISafetyParameter viewParameter in ViewParameters.OfType<ISafetyParameter>())
            {
                // This is the same filter as the defaulting loop in LoadFromMacroFile: writable,
                // not at default, and menu in the CustomList to FunctionConf range without
                // BasicConfig. A profile therefore holds exactly the parameters a macro load
                // resets first.
                if (viewParameter != null &&
                viewParameter.Writeable &&
                viewParameter.Value != viewParameter.Default)
                {
                    var iMenu = viewParameter.MenuNumber;

                    // Suitable range of Menus for Safety parameters
                    if (iMenu >= (int)SafetyMenu.CustomList &&
                    iMenu <= (int)SafetyMenu.FunctionConf &&
                    iMenu != (int)SafetyMenu.BasicConfig) // Need to exclude menu Basic Config
                    {
                        file.AddParameter(viewParameter);
                    }
                }
            }

            return file.Save();
        }

        /// <summary>
        /// Create list of Complete files in one directory
        /// </summary>
        /// <param name="path">specified search directory.</param>
        /// <param name="ext">specified extension type.</param>
        /// <returns>list of files</returns>
        public IEnumerable<string> FileList(string path, string ext)
        {
            // The pattern is built as "*." plus ext, so ext "xml" becomes "*.xml"; only the top
            // directory is searched, and a missing directory makes Directory.GetFiles throw.
            return Directory.GetFiles(path, "*." + ext, SearchOption.TopDirectoryOnly);
        }

        #region HandleSaveCommand

        internal ValidationCode PreSave()
        {
            // Reports SystemFailed when ViewDevice is not an IOption; otherwise the safety
            // manager's pre-save result is returned, with this instance passed in.
            if (!(ViewDevice is IOption option))
            {
                return ValidationCode.SystemFailed;
            }

            return option.SafetyManager().PreSaveTasks(this);
        }

        internal void PostSave()
        {
            // Silently does nothing when ViewDevice is not an IOption.
            if (!(ViewDevice is IOption option))
            {
                return;
            }

            option.SafetyManager().PostSaveTasks();
        }
        #endregion

        #region ICommitData

        /// <summary>
        /// Raised each time IsCommittingData flips between true and false.
        /// </summary>
        public event EventHandler CommitPropertiesChanged;

        public event EventHandler<CommittedDataEventArgs> DataCommitted;

        private bool _isCommittingData;

        public bool IsCommittingData
        {
            get => _isCommittingData;
            private set
            {
                // The event fires only on a real change, so setting the same value twice raises it
                // once.
                if (value != _isCommittingData)
                {
                    _isCommittingData = value;
                    RaiseEvent(CommitPropertiesChanged);
                }
            }
        }

        /// <summary>
        /// Return if the Safety view model is considered to be modified or not.
        /// </summary>
        public bool IsDataModified
        {
            get
            {
                // Reports unmodified when the databases are not synced, without reading
                // EncoderSetup or ViewParameters.
                if (!AreDatabasesSynced)
                {
                    return false;
                }

                // Unsaved user-unit changes in the encoder area count as modified even when no
                // safety parameter has changed.
                if (EncoderSetup.UserUnitViewModel.HasUnsavedChanges)
                {
                    return true;
                }

                return ViewParameters.OfType<ISafetyParameter>().Any(viewParameter => viewParameter.ModifiedByUser);
            }
        }

        public void UndoDataChanges()
        {
            // Undo is not offered by this view model; any caller receives NotSupportedException.
            throw new NotSupportedException();
        }

        public bool PreCommitData()
        {
            // ICachedToolParameters ignore the ModifiedByUser flag when transferring data with the Commit method. The tool doesn't
            // allow the safety configuration to be committed if you're not logged in. Add this check to ensure the same 
            // experience as other views. 
            if (!CoerceIsLoggedIn())
            {
                return false;
            }

            // Reached only when a login exists after CoerceIsLoggedIn, including one just made
            // through its prompt.
            return true;
        }

        public bool PostCommitData()
        {
            // Also unsupported; CommitData raises DataCommitted itself instead.
            throw new NotSupportedException();
        }

        public CommitDataResult CommitData()
        {
            SafetyManager safetyManager = SafetyOption.SafetyManager();

            var commitResult = CommitDataResult.Success;
            // Setting this raises CommitPropertiesChanged. It is set back to false after the
            // backup step and before PostSave.
            IsCommittingData = true;

            // Ensure that the SafetyOption is online and sent all required data to the device.
            PreSave();

            // Check that all properties in the view model have the same value as the same parameters in the device, using the cached device values
            // for comparisons.
            ValidateCachedValues();

            bool commitSuccess = true;
            List<ISafetyParameter> commitedParameters = new List<ISafetyParameter>();
            // Only parameters flagged ModifiedByUser are committed. A negative Commit result marks
            // the commit as Failed, but the loop goes on, so the remaining parameters are still
            // committed.
            foreach (ISafetyParameter viewParameter in ViewParameters.OfType<ISafetyParameter>().Where(p => p.ModifiedByUser))
            {
                if (viewParameter.Commit() < 0)
                {
                    Logger.Warn("Modified parameter {0} could not be commited, backup file may be invalid so it will be removed.", viewParameter.Identifier);
                    commitSuccess = false;
                    commitResult = CommitDataResult.Failed;
                }
                else
                {
                    commitedParameters.Add(viewParameter);
                }
            }

            // Write a copy of the committed parameters to a backup safety file. This can be re-written at a later date to recover
            // from corrupt database information. 
            if (commitSuccess && safetyManager.SaveToBackupFile(commitedParameters) != ParameterFileStatus.Ok)
            {
                Logger.Warn("Unable to backup safety parameters to MiS backup file during commit");
            }

            IsCommittingData = false;

            // Check nveSafetyStatus to determine if the device is in a safe state to run again. Prompt the user to reset the device if it is not.
            PostSave();

            // Listeners receive the same result that this method returns.
            DataCommitted?.Invoke(this, new CommittedDataEventArgs(commitResult));

            return commitResult;
        }

        /// <summary>
        /// Committing is offered only while the device is online.
        /// </summary>
        public bool CanCommitData => ViewDevice.OnlineState == Common.Devices.OnlineState.Online;
        #endregion

        #region Validation

        /// <summary>
        /// Run validation checks and report if has succeeded or not.
        /// </summary>
        /// <returns></returns>
        internal ValidationCode Validate()
        {
            // The firmware check runs only when the execution time check passed, so a failing
            // execution time suppresses all firmware messages. The first failing code is returned,
            // otherwise Success.
            ValidationCode validation = ValidationCode.Success;
            WarningMessages.Clear();
            InformationMessages.Clear();

            ValidationCode result = ValidateExecutionTime();
            if (result == ValidationCode.Success)
            {
                result = ValidateDriveFirmware();
            }

            if (result != ValidationCode.Success)
            {
                validation = result;
            }

            return validation;
        }

        /// <summary>
        /// Override the Alarm Present Mappable in the System module.
        /// </summary>
        private void OverrideAlarmPresentMappables()
        {
            // Clears the override list and then adds one entry, either a bundle input or null. The
            // only exception is the early return for an FSoE type that is not a NetworkFsoe, which
            // leaves the list empty and raises nothing.
            INetworkConfiguration networkConfiguration = NetworkSetup.NetworkConfiguration;

            OutputSelectorParameter alarmPresentParameter = SystemSetup.SystemAlarmPresentParameter;
            alarmPresentParameter.ClearOverrideList();

            if (networkConfiguration.NetworkType.Equals(Parameters.Values.NetworkType.FSoE))
            {
                NetworkFsoe networkFsoe = networkConfiguration as NetworkFsoe;
                if (networkFsoe == null)
                {
                    return;
                }

                // The selected input/output configuration is compared with the fixed value named
                // in the inline comment. On a match, the override is the input of the first
                // boundary network output whose address equals the second marked value. The
                // null-conditional makes it null when none matches, the same as the default
                // branches.
                var hasPdiConfig = networkFsoe.SelectedInputOutputConfiguration.Value == 546 /*Manually Configured*/;
                if (hasPdiConfig)
                {
                    InputSelectorParameter pdiSafeOutputBundle0 = OutputsSetup
                        .BoundaryNetworkOutputs
                        .Where(p => p.InputParameter.Address.FixedPointValue == 85104 /*SB0 Safe Output Bundle*/)
                        .FirstOrDefault()?.InputParameter;

                    alarmPresentParameter.AddToOverrideList(pdiSafeOutputBundle0);
                }
                else
                {
                    // Default setting of alarm present
                    alarmPresentParameter.AddToOverrideList(null);
                }
            }
            else
            {
                // Default setting of alarm present
                // Allow Node Based to be show as the STO State in the Safe Outputs tile so that device monitoring doesn't stop after a trip.
                alarmPresentParameter.AddToOverrideList(null);
            }

            // Update the device values to match what would be transmitted to a drive module when data is committed.
            alarmPresentParameter.RaiseParameterValueChanged();
        }

        /// <summary>
        /// Rework the System modules properties, based on the ones set in the configuration
        /// </summary>
        private void ReworkSystemSetup()
        {
            // Called only from the SelectedTab setter when the system tab is selected.
            OverrideAlarmPresentMappables();
        }

        /// <summary>
        /// Makes every safety parameter in the view reload its cached device value.
        /// </summary>
        protected void RefreshCachedParameterValues()
        {
            foreach (var parameter in ViewParameters.OfType<ISafetyParameter>())
            {
                parameter.RefreshCachedValue();
            }
        }

        /// <summary>
        /// Returns false for a device that is not an IOption. The result reflects the login state
        /// after any prompt, so cancelling the prompt yields false.
        /// </summary>
        private bool CoerceIsLoggedIn()
        {
            if (!(ViewDevice is IOption option))
            {
                return false;
            }

            SafetyManager manager = option.SafetyManager();

            if (!manager.IsProjectLoggedIn)
            {
                // Prompt the user to login, the original project logon was automatically made by the safety setup secondary activity, but without acknowledging the prompts.
                manager.ExecuteLoginCommand(false);
            }
            else if (!manager.StartSession(manager.LidWrapper))
            {
                // Prompt the user to login, the original project logon was automatically made by the safety setup secondary activity, but without acknowledging the prompts.
                manager.ExecuteLoginCommand(false);
            }

            return manager.IsProjectLoggedIn;
        }

        private void RefreshHelp()
        {
            // Does nothing while no tab, or no tab content with a SetupViewModelBase, is selected.
            SelectedViewModel?.RefreshHelp();
        }

        private void ValidateCachedValues()
        {
            int badValues = 0;
            // Cast requires every view parameter to be a SafetyParameter and throws
            // InvalidCastException on any other type.
            foreach (var parameter in ViewParameters.Cast<SafetyParameter>())
            {
                if (!parameter.ValidateDeviceValue())
                {
                    badValues++;
                }
            }

            // Mismatches are counted and reported once; for example, three mismatches log "3
            // parameter(s) ..." and show a single warning dialog.
            if (badValues > 0)
            {
                string warningMessage = $"{badValues} parameter(s) have different values in the underlying view model and device values used in the caching layer.";
                Logger.Warn(warningMessage);
                MessageDialog.Warning("Connect has detected that the safety configuration has been modified externally. Please close and re-open Safety Setup.");
            }
        }

        internal void CheckMissingViewParameters()
        {
            // Diff the list of view model parameters with the list of writable parameters. Default any missing Safety parameters.
            ParameterNumberComparer comparer = new ParameterNumberComparer();
            // Except keeps writable device parameters with no view parameter of the same menu and
            // parameter number, and as a set operation it also drops duplicates.
            var missingParameters = ViewDevice.Parameters.Where(p => p.Writeable).ToArray().Except(ViewParameters, comparer).ToArray();

            if (missingParameters.Any())
            {
                foreach (var missingParameter in missingParameters)
                {
                    // Parameters flagged NoDefault are left alone.
                    if (missingParameter != null && 
                        !missingParameter.NoDefault &&
                        missingParameter.Writeable)
                    {
                        ISafetyParameter viewParameter = ParameterFactory.GenerateSafetyParameter(missingParameter.Name);

                        // A parameter the factory cannot build is logged as an error, and the next
                        // condition skips it.
                        if (viewParameter == null)
                        {
                            Logger.Error("Could not find parameter " + missingParameter.Name);
                        }

                        if (viewParameter != null && viewParameter.Value != viewParameter.Default)
                        {
                            // Only parameters that are not already at default are reset, so each
                            // warning names a value that really changed.
                            viewParameter.Value = viewParameter.Default;
                            Logger.Warn("Defaulting MISSING parameter " + viewParameter.Name + " that exists in the view model but is not included in the safety setup.");
                        }
                    }
                }
            }
        }

        internal void CheckWritableParametersAreCloneable()
        {
            Logger.Debug("Checking that all writable parameters are also cloneable.");
            // Only logs; nothing is changed and no result is returned to the caller.
            var nonCloneParameters = ViewDevice.Parameters.Where(p => p.Writeable && !p.Cloneable).ToArray();

            if (nonCloneParameters.Any())
            {
                foreach (var nonCloneParameter in nonCloneParameters)
                {
                    Logger.Warn("Writable parameter " + nonCloneParameter.Identifier + " is not cloneable.");
                }

                Logger.Warn($"There are {nonCloneParameters.Length} writable parameters which are not cloneable.");
            }
        }

        internal ValidationCode ValidateExecutionTime()
        {
            ValidationCode validation = ValidationCode.Success;

            // Number of additional microseconds added to the calculated execution time to account for the additional overhead of evaluating(commit) the safety logic.
            var commitBufferMicroseconds = 100;

            // Get the current selections of encoders, functions, input, and outputs
            IEnumerable<EncoderChannelViewModel> encoderChannels = EncoderSetup.EncoderChannels;
            IEnumerable<FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions.FunctionBase> functions = FunctionsSetup.Functions;
            IEnumerable<FenveZa.Virgo.Views.Options.SafetyViews.BoundaryInputs.BoundaryInput> boundaryInputs = InputsSetup.AllBoundaryInputs;
            IEnumerable<FenveZa.Virgo.Views.Options.SafetyViews.BoundaryOutputs.BoundaryOutput> boundaryOutputs = OutputsSetup.AllBoundaryOutputs;

            // The calculator is created on first use only; later calls reuse it even if
            // SafetyOption has changed since.
            if (_functionDurationCalculator == null)
            {
                InitialiseExecutionDurationCalculator();
            }

            TimeSpan worstCaseExecutionDuration = _functionDurationCalculator.GetWorstCaseExecution(encoderChannels, functions, boundaryInputs, boundaryOutputs);

            // Persist the calculated value in a module property in the drive database.
            SaveExecutionDurationToModuleProperty(worstCaseExecutionDuration);

            // A zero duration adds no message and leaves the result as Success.
            if (worstCaseExecutionDuration != TimeSpan.Zero)
            {
                if (worstCaseExecutionDuration.TotalMicroseconds() > FunctionExecutionDurationCalculator.ExecutionDurationLimit.TotalMicroseconds() - commitBufferMicroseconds)
                {
                    var overageMicroseconds = worstCaseExecutionDuration.TotalMicroseconds() - (FunctionExecutionDurationCalculator.ExecutionDurationLimit.TotalMicroseconds() - commitBufferMicroseconds);
                    var limitMicroseconds = FunctionExecutionDurationCalculator.ExecutionDurationLimit.TotalMicroseconds() - commitBufferMicroseconds;
                    WarningMessages.Add(string.Format(SR.WarningMessage_WorstCaseExecutionDuration, worstCaseExecutionDuration.TotalMicroseconds(), limitMicroseconds, overageMicroseconds));
                    validation = ValidationCode.FunctionCalculatedExecutionTimeOverLimit;
                }
                else
                {
                    var remainingMicroseconds = FunctionExecutionDurationCalculator.ExecutionDurationLimit.TotalMicroseconds() - (worstCaseExecutionDuration.TotalMicroseconds() + commitBufferMicroseconds);
                    var limitMicroseconds = FunctionExecutionDurationCalculator.ExecutionDurationLimit.TotalMicroseconds() - commitBufferMicroseconds;
                    InformationMessages.Add(string.Format(SR.InfoMessage_WorstCaseExecutionDuration, worstCaseExecutionDuration.TotalMicroseconds(), remainingMicroseconds, limitMicroseconds));
                }
            }

            return validation;
        }

        internal ValidationCode ValidateDriveFirmware()
        {
            Logger.Debug("Validating drive firmware.");
            var validation = ValidationCode.Success;
            var firmware = ParentDrive.FirmwareVersion;

            // An offline drive with firmware 0 gets only an information message and the check
            // passes; an online drive with firmware 0 is still checked below.
            if (!ParentDrive.IsOnline && firmware == 0)
            {
                // If drive is offline and firmware version is unknown, we cannot validate firmware.
                InformationMessages.Add(SR.DeviceCompatibility_DriveHasUnknownFirmware);
                Logger.Debug($"Offline drive {ParentDrive.Classifier.DeviceName} has unknown firmware.");
            }
            else
            {
                DeviceCompatibility.DeviceCompatibility compatibility = new DeviceCompatibility.DeviceCompatibility(SafetyOption.Classifier);
                var result = compatibility.DeviceValid(ParentDrive.Classifier, firmware);
                var firmwareString = compatibility.VersionToString(firmware);
                string message;

                // For BelowMinimum, AboveMaximum, InBlackList and Invalid, an online drive gets a
                // warning and IncompatibleDriveFirmware, while an offline drive gets only
                // information. NotInWhiteList is always informational, and adds nothing when the
                // whitelist is empty.
                switch (result)
                {
                    case CompatibilityResult.Valid:
                        break;

                    case CompatibilityResult.BelowMinimum:
                        var minimum = compatibility.Minimum(ParentDrive.Classifier);
                        message = string.Format(SR.DeviceCompatibility_DriveHasBelowMinimumFirmwareVersion, firmwareString, minimum);

                        if (ParentDrive.IsOnline)
                        {
                            WarningMessages.Add(message);
                            validation = ValidationCode.IncompatibleDriveFirmware;
                        }
                        else
                        {
                            InformationMessages.Add(message);
                        }

                        Logger.Debug($"Drive {ParentDrive.Classifier.DeviceName} has firmware {firmwareString} which is below the minimum firmware {minimum}.");

                        break;

                    case CompatibilityResult.AboveMaximum:
                        var maximum = compatibility.Maximum(ParentDrive.Classifier);
                        message = string.Format(SR.DeviceCompatibility_DriveHasAboveMaximumFirmwareVersion, firmwareString, maximum);

                        if (ParentDrive.IsOnline)
                        {
                            WarningMessages.Add(message);
                            validation = ValidationCode.IncompatibleDriveFirmware;
                        }
                        else
                        {
                            InformationMessages.Add(message);
                        }

                        Logger.Debug($"Drive {ParentDrive.Classifier.DeviceName} has firmware {firmwareString} which is above the maximum firmware {maximum}.");

                        break;

                    case CompatibilityResult.InBlackList:
                        var blacklist = compatibility.Blacklist(ParentDrive.Classifier);
                        message = string.Format(SR.DeviceCompatibility_DriveFirmwareVersionInBlackList, firmwareString, blacklist);

                        if (ParentDrive.IsOnline)
                        {
                            WarningMessages.Add(message);
                            validation = ValidationCode.IncompatibleDriveFirmware;
                        }
                        else
                        {
                            InformationMessages.Add(message);
                        }

                        Logger.Debug($"Drive {ParentDrive.Classifier.DeviceName} has firmware {firmwareString} which is in the blacklist: {blacklist}.");

                        break;

                    case CompatibilityResult.NotInWhiteList:
                        var whiteList = compatibility.Whitelist(ParentDrive.Classifier);

                        if (string.IsNullOrEmpty(whiteList))
                        {
                            break;
                        }

                        message = string.Format(SR.DeviceCompatibility_DriveFirmwareVersionNotInWhiteList, firmwareString, whiteList);
                        InformationMessages.Add(message);

                        Logger.Debug($"Drive {ParentDrive.Classifier.DeviceName} has firmware {firmwareString} which is not in the whitelist: {whiteList}.");

                        break;

                    case CompatibilityResult.Invalid:
                        message = string.Format(SR.DeviceCompatibility_DriveInvalid, firmwareString);

                        if (ParentDrive.IsOnline)
                        {
                            WarningMessages.Add(message);
                            validation = ValidationCode.IncompatibleDriveFirmware;
                        }
                        else
                        {
                            InformationMessages.Add(message);
                        }

                        Logger.Debug($"Drive {ParentDrive.Classifier.DeviceName} is invalid, or not in the compatibility list.");

                        break;

                }
            }

            return validation;
        }

        #endregion

        #region Events

        private void OnViewParameters_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add actions pass new input selectors on; other collection changes leave the
            // reset inputs as they are.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                IEnumerable<InputSelectorParameter> inputSelectorsAdded = e.NewItems.OfType<InputSelectorParameter>();
                UpdateSystemResetInputs(inputSelectorsAdded);
            }
        }

        private void OnEncoderTypeChanged(object sender, EventArgs e)
        {
            Validate();
        }

        private void OnParentDrive_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any sender that is not an IDevice is ignored.
            if (!(sender is IDevice drive))
            {
                // It's not the document we're after. The document should implement IDevice.
                return;
            }

            switch (e.PropertyName)
            {
                case nameof(IDevice.Mode):
                    // The view is closed when either the new mode or the previous mode is Install,
                    // which covers both entering and leaving Install. It is found by matching its
                    // associated object to ViewDevice.
                    if (drive.Mode.Value == (int)FenveZa.Common.Devices.DriveModes.Install || _driveMode.Value == (int)FenveZa.Common.Devices.DriveModes.Install)
                    {
                        Logger.Debug("Closing Safety Setup because drive mode has changed from {0} to {1}", _driveMode.Caption, drive.Mode.Caption);

                        // Avoid model.Document being set to null, causing a null reference in model.Close
                        var secondaryView = _workspaceManager.Value.Views.FirstOrDefault(v => v.AssociatedObject == ViewDevice);
                        if (secondaryView != null)
                        {
                            _workspaceManager.Value.CloseView(secondaryView.UniqueId);
                        }
                    }

                    // The stored mode is updated even when the view is being closed, so the next
                    // comparison uses the latest mode.
                    _driveMode = drive.Mode;
                    break;

                case nameof(IDevice.FirmwareVersion):
                    Logger.Debug($"Drive firmware version has changed to {drive.FirmwareVersion}.");
                    // A firmware version change reruns the full validation, including the
                    // execution time check.
                    Validate();
                    break;
            }
        }

        public override void OnViewActivated()
        {
            // Help is refreshed for the selected tab before base activation runs.
            RefreshHelp();
            base.OnViewActivated();
        }

        private void OnNetworkSetup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to the network configuration or the selected fieldbus module trigger
            // validation; other network properties are ignored.
            if (new[] { nameof(NetworkSetup.NetworkConfiguration), nameof(NetworkSetup.SelectedFieldbusModule) }.Contains(e.PropertyName))
            {
                Validate();
            }
        }

        private void OnInputOutputManagerConnectionsChanged(object sender, EventArgs e)
        {
            // Connection changes rerun validation, including the ones raised during
            // InputOutputManager.PostInitialise.
            Validate();
        }

        private void OnFunctionSetupOnFunctionsChanged(object sender, EventArgs eventArgs)
        {
            // Function list changes rerun validation, which recalculates the worst-case execution
            // time.
            Validate();
        }

        #endregion

        /// <summary>
        /// Treats two parameters as equal when their menu and parameter numbers match. A null
        /// argument never compares equal, not even to another null. The hash XORs the two numbers,
        /// so menu 6 number 1 and menu 1 number 6 share a hash, yet Equals still tells them apart.
        /// </summary>
        private class ParameterNumberComparer : IEqualityComparer<IParameter>
        {
            public bool Equals(IParameter x, IParameter y)
            {
                return x != null && y != null && x.MenuNumber == y.MenuNumber && x.Number == y.Number;
            }

            public int GetHashCode(IParameter obj)
            {
                return obj.MenuNumber.GetHashCode() ^ obj.Number.GetHashCode();
            }
        }
    }
}
