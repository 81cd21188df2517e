namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Xml;
    using FenveZa.ActivityShell.Contracts.UI;
    using FenveZa.Common.Devices;
    using FenveZa.Core;
    using FenveZa.Data;
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Parameters.ParameterFile;
    using FenveZa.PropertyCollection;
    using FenveZa.Services.Devices;
    using FenveZa.Services.UI.Views;
    using FenveZa.Services.UI.Workspace;
    using FenveZa.Virgo.Views.Options.OptionViewCommon.Contracts;
    using FenveZa.Virgo.Views.Options.OptionViewCommon.ViewModels;
    using FenveZa.Virgo.Views.Options.SafetyViews.BoundaryInputs;
    using FenveZa.Virgo.Views.Options.SafetyViews.BoundaryOutputs;
    using FenveZa.Virgo.Views.Options.SafetyViews.Extensions;
    using FenveZa.Virgo.Views.Options.SafetyViews.Functions;
    using FenveZa.Virgo.Views.Options.SafetyViews.InputsOutputs;
    using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
    using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Factories;
    using FenveZa.Virgo.Views.Options.SafetyViews.State;
    using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
    using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions;
    using NLog;

    /// <summary>
    /// The Setup tool starter view model. This view model controls the selection of tabs from the different 
    /// setup sections and ensures that the active selection is executed properly.
    /// </summary>
    [ExportDriveView("Virgo.Views.Options.SafetyViews.SafetySetup")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public sealed class SetupMainViewModel : MainViewModel, ICommitData3
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        ///   The workspace manager.
        /// </summary>
        [Import("Virgo.Activity.Project.WorkspaceManager", typeof(IWorkspaceManager))]
        private Lazy<IWorkspaceManager> _workspaceManager;

        private TabItem _selectedTab;
        private FunctionExecutionDurationCalculator _functionDurationCalculator;
        private bool _isCommittingData;
        private IMode _driveMode;

        /// <summary>
        ///   Initializes a new instance of the <see cref="SetupMainViewModel" /> class.
        /// </summary>
        public SetupMainViewModel()
        {
            this.CreateSubViews();
        }

        /// <summary>
        ///   Initializes a new instance of the <see cref="SetupMainViewModel" /> class for safety controller.
        /// </summary>
        /// <param name="safetyOption">Safety Option</param>
        internal SetupMainViewModel(IDevice safetyOption)
        {
            // Built outside MEF composition, so imports such as the workspace manager are
            // satisfied by hand before the sub views exist.
            IoC.SatisfyImports(this);
            this.ViewDevice = safetyOption;
            this.CreateSubViews();
        }

        /// <summary>
        ///   Gets the network setup.
        /// </summary>
        /// <value>The network setup.</value>
        public NetworkViewModel NetworkSetup { get; private set; }

        /// <summary>
        ///   Gets the inputs setup.
        /// </summary>
        /// <value>The inputs setup.</value>
        public InputsViewModel InputsSetup { get; private set; }

        /// <summary>
        ///   Gets the functions setup.
        /// </summary>
        /// <value>The functions setup.</value>
        public FunctionsViewModel FunctionsSetup { get; private set; }

        /// <summary>
        ///   Gets the encoder setup.
        /// </summary>
        /// <value>The encoder setup.</value>
        public EncoderViewModel EncoderSetup { get; private set; }

        /// <summary>
        ///   Gets the outputs setup.
        /// </summary>
        /// <value>The outputs setup.</value>
        public OutputsViewModel OutputsSetup { get; private set; }

        /// <summary>
        ///   Gets the system setup.
        /// </summary>
        /// <value>The system setup.</value>
        public SystemViewModel SystemSetup { get; private set; }

        /// <summary>
        ///   Gets the scope setup.
        /// </summary>
        /// <value>
        ///   The scope setup.
        /// </value>
        public ScopeViewModel ScopeSetup { get; private set; }

        /// <summary>
        ///   Gets the safety option.
        /// </summary>
        /// <value>
        ///   The safety option.
        /// </value>
        public IOption SafetyOption => this.ViewDevice as IOption;

        /// <summary>
        ///   Gets the drive that the safety option is associated with.
        /// </summary>
        public IDrive ParentDrive => this.SafetyOption?.ParentDrive;

        /// <summary>
        ///   Gets the value indicating whether the databases are synced.
        ///   If they are not the setup will fail gracelessly
        /// </summary>
        /// <value>
        ///   <c>true</c> if [are databases synced]; otherwise, <c>false</c>.
        /// </value>
        public bool AreDatabasesSynced
        {
            get
            {
                // SafetyOption is dereferenced without a null check here, so this getter requires
                // ViewDevice to be an IOption.
                if (this.SafetyOption.ParentDrive == null)
                {
                    Logger.Warn("Omitting AreDatabasesSynced check because SafetyOption.ParentDrive is null.");
                    return false;
                }

                // The result is false when the safety manager reports anything other than true.
                return this.SafetyOption?.SafetyManager().AreDatabasesSynced == true;
            }
        }

        /// <summary>
        ///   Gets the warning messages.
        /// </summary>
        /// <value>
        ///   The warning messages.
        /// </value>
        public ObservableCollection<string> WarningMessages { get; } = new ObservableCollection<string>();

        /// <summary>
        ///   Gets the information messages.
        /// </summary>
        /// <value>
        ///   The information messages.
        /// </value>
        public ObservableCollection<string> InformationMessages { get; } = new ObservableCollection<string>();

        /// <summary>
        ///   Gets the parameter factory.
        /// </summary>
        /// <value>
        ///   The parameter factory.
        /// </value>
        internal ParameterFactory ParameterFactory { get; private set; }

        /// <summary>
        ///   Gets or sets the inputs/outputs manager.
        /// </summary>
        /// <value>
        ///   The input output manager.
        /// </value>
        internal InputOutputManager InputOutputManager { get; private set; }

        /// <summary>
        ///   Gets a value indicating whether [post initialise is complete].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [post initialise is complete]; otherwise, <c>false</c>.
        /// </value>
        internal bool PostInitialiseIsComplete { get; private set; }

        /// <summary>
        ///   Initiates the sub view objects
        /// </summary>
        internal void CreateSubViews()
        {
            this.NetworkSetup = new NetworkViewModel();
            this.InputsSetup = new InputsViewModel();
            this.OutputsSetup = new OutputsViewModel();
            this.EncoderSetup = new EncoderViewModel();
            this.SystemSetup = new SystemViewModel();
            this.FunctionsSetup = new FunctionsViewModel();
            this.ScopeSetup = new ScopeViewModel();
            this.InputOutputManager = new InputOutputManager();
        }

        /// <summary>
        ///   Initialises the specified template.
        /// </summary>
        protected override void InitialiseMain()
        {
            // When the databases are out of sync, initialisation stops before ParameterFactory and
            // the sub views are set up. PostInitialise and Dispose apply the same guard, so the
            // two stay symmetric.
            if (this.AreDatabasesSynced == false)
            {
                Logger.Warn("Exiting from initialisation of setup main view model because databases are not synced.");
                return;
            }

            Logger.Info("Initialising setup main view model");
            try
            {
                this.ParameterFactory = new OptionParameterFactory(this);

                this.NetworkSetup.Initialise(this);
                this.SystemSetup.Initialise(this);
                this.InputsSetup.Initialise(this);
                this.OutputsSetup.Initialise(this);
                this.EncoderSetup.Initialise(this);
                this.FunctionsSetup.Initialise(this);
                this.ScopeSetup.Initialise(this);
                this.InputOutputManager.Initialise(this);

                // Update system reset selector parameters after they've been initialised
                this.UpdateSystemResetInputs(this.ViewParameters);

                // Selector parameters added later get their reset inputs through this handler.
                this.ViewParameters.CollectionChanged += this.OnViewParameters_CollectionChanged;

                Logger.Info("Initialised setup main view model");
            }
            catch (Exception e)
            {
                // The error is logged and rethrown. EnableUserUnits is then never set.
                Logger.Error("Initialised setup main view model failed, ", e.Message);
                throw;
            }

            // Minimum speed validation requires user units, so they need to be enabled on viewModel
            // before validation occurs.
            // Because this is enabled after setting up EncoderSetup, and setting validator values,
            // those values must be re-validated (see PostInitialise). This could be done through user
            // units, however we don't really need that complexity for the view model.
            this.EnableUserUnits = true;
        }

        /// <summary>
        ///   Performs post initialisation of model objects
        /// </summary>
        protected override void PostInitialise()
        {
            // This guard mirrors InitialiseMain, where the sub views were never initialised when
            // out of sync.
            if (this.AreDatabasesSynced == false)
            {
                Logger.Warn("Exiting from post initialisation of setup main view model because databases are not synced.");
                return;
            }

            this.NetworkSetup.PostInitialise();
            this.InputsSetup.PostInitialise();
            this.OutputsSetup.PostInitialise();
            this.EncoderSetup.PostInitialise();
            this.SystemSetup.PostInitialise();
            this.FunctionsSetup.PostInitialise();
            this.ScopeSetup.PostInitialise();

            this.NetworkSetup.PropertyChanged += this.OnNetworkSetup_PropertyChanged;
            this.EncoderSetup.EncoderTypeChanged += this.OnEncoderTypeChanged;
            this.FunctionsSetup.FunctionsChanged += this.OnFunctionSetupOnFunctionsChanged;

            // The handler is subscribed before InputOutputManager.PostInitialise, so connection
            // changes raised during that call already trigger validation.
            this.InputOutputManager.ConnectionsChanged += this.OnInputOutputManagerConnectionsChanged;
            this.InputOutputManager.PostInitialise();

            // close the safety option editor if the drive mode changes to Parameter - as the safety option data will disappear
            var safetyOption = this.ViewDevice as IOption;
            if (safetyOption != null)
            {
                var drive = safetyOption.ParentDrive;
                if (drive != null)
                {
                    this._driveMode = drive.Mode;

                    drive.PropertyChanged += this.OnParentDrive_PropertyChanged;
                }
            }

            // Validation runs once after all handlers are attached, which fills the execution-time
            // messages for the first display.
            this.Validate();

            // Set last, so the flag is true only after a complete post-initialisation. It is never
            // set when the guard exits early.
            this.PostInitialiseIsComplete = true;
        }

        private void InitialiseExecutionDurationCalculator()
        {
            // Ensure the resource directory is present by using the property with a value, resources
            // are loaded when the module is loaded - see: SafetyControllerOption.Modify() for more information.
            var filePath = Path.Combine(this.SafetyOption.Property("ResourcesDirectory").ToString(), "safetytimingdata.json");
            this._functionDurationCalculator = new FunctionExecutionDurationCalculator(filePath);
        }

        private void SaveExecutionDurationToModuleProperty(TimeSpan executionDuration)
        {
            var executionDurationString = XmlConvert.ToString(executionDuration);
            Logger.Debug($"Updating persistant property 'Safety.WorstCaseExecutionDuration' to '{executionDurationString}'");
            this.SafetyOption.SetProperty("Safety.WorstCaseExecutionDuration", executionDurationString, true);
        }

        /// <summary>
        ///   Detaches the event handlers and disposes the sub views.
        /// </summary>
        public override void Dispose()
        {
            // When the databases are out of sync, no handlers were attached, so only base disposal
            // runs.
            if (this.AreDatabasesSynced == false)
            {
                base.Dispose();
                Logger.Warn("Exiting from disposal of setup main view model because databases are not synced.");
                return;
            }

            if (this.NetworkSetup != null)
            {
                this.NetworkSetup.PropertyChanged -= this.OnNetworkSetup_PropertyChanged;
            }

            if (this.EncoderSetup != null)
            {
                this.EncoderSetup.EncoderTypeChanged -= this.OnEncoderTypeChanged;
            }

            if (this.FunctionsSetup != null)
            {
                this.FunctionsSetup.FunctionsChanged -= this.OnFunctionSetupOnFunctionsChanged;
            }

            if (this.InputOutputManager != null)
            {
                this.InputOutputManager.ConnectionsChanged -= this.OnInputOutputManagerConnectionsChanged;
            }

            if (this.ViewParameters != null)
            {
                this.ViewParameters.CollectionChanged -= this.OnViewParameters_CollectionChanged;
            }

            // The parameters are cleared after the collection handler is detached, so clearing
            // triggers no reset updates.
            this.ViewParameters?.Clear();

            var drive = (this.ViewDevice as IOption)?.ParentDrive;
            if (drive != null)
            {
                drive.PropertyChanged -= this.OnParentDrive_PropertyChanged;
            }

            this.NetworkSetup?.Dispose();
            this.InputsSetup?.Dispose();
            this.OutputsSetup?.Dispose();
            this.ScopeSetup?.Dispose();
            this.FunctionsSetup?.Dispose();
            this.SystemSetup?.Dispose();
            this.EncoderSetup?.Dispose();
            // InputOutputManager is disposed but not set to null, unlike the sub views.
            this.InputOutputManager?.Dispose(this);

            this.NetworkSetup = null;
            this.InputsSetup = null;
            this.OutputsSetup = null;
            this.ScopeSetup = null;
            this.FunctionsSetup = null;
            this.SystemSetup = null;
            this.EncoderSetup = null;
            // Clearing the selected tab raises a change for SelectedViewModel and refreshes help,
            // which is now a no-op.
            this.SelectedTab = null;

            base.Dispose();
        }

        /// <summary>
        ///   Gets or sets the selected tab.
        /// </summary>
        /// <value>The selected tab.</value>
        public TabItem SelectedTab
        {
            get
            {
                return this._selectedTab;
            }
            set
            {
                this._selectedTab = value;
                // Help is refreshed for the view model of the newly selected tab.
                this.RefreshHelp();

                this.RaisePropertyChanged(() => this.SelectedViewModel);
            }
        }

        /// <summary>
        ///   Gets the selected view model.
        /// </summary>
        public SetupViewModelBase SelectedViewModel
        {
            get
            {
                SetupViewModelBase currentViewModel = null;

                // Retrieve the data context from the selected tab item
                if (this.SelectedTab != null)
                {
                    var fe = this.SelectedTab.Content as FrameworkElement;
                    if (fe != null)
                    {
                        // The view model is taken from the tab content's DataContext. It is null
                        // when the content is not a FrameworkElement or not a SetupViewModelBase.
                        currentViewModel = fe.DataContext as SetupViewModelBase;
                    }
                }

                return currentViewModel;
            }
        }

        private void UpdateSystemResetInputs(IEnumerable<IParameter> parameters)
        {
            if (this.SystemSetup == null)
            {
                return;
            }

            var systemResetSelector = this.SystemSetup.SystemResetSelectorParameter;
            if (systemResetSelector == null)
            {
                return;
            }

            foreach (var selectorParameter in parameters.OfType<InputSelectorParameter>())
            {
                selectorParameter.UpdateSystemResetInputs(systemResetSelector);
            }
        }

        /// <summary>
        ///   Load the parameters for the view model
        /// </summary>
        public ParameterFileStatus LoadFromMacroFile(string filename)
        {
            var status = ParameterFileStatus.Succeeded;

            var pf = new ParameterFile();

            status = pf.Load(filename);

            if (status == ParameterFileStatus.Succeeded)
            {
                // R class comparison is not possible (potentially loading a file from distant future)
                var thisSafetyOption = this.ViewDevice as IOption;
                // Only the family is compared. A file from the same family but another class is
                // accepted.
                if (pf.Classifier.Family.Value != thisSafetyOption.Classifier.Family.Value)
                {
                    return ParameterFileStatus.FileInvalidProduct;
                }

                // Load the file in, discarding any inputs, outputs or functions which are no longer defined

                // First, remove all the boundary inputs from the configuration
                foreach (var toolparameter in this.ViewParameters.OfType<ISafetyParameter>())
                {
                    // Only writeable, non-default parameters in menus 6 to 92, excluding menu 9,
                    // are reset. This is the same range SaveConfigurationProfile writes, so
                    // loading a profile first clears exactly what such a file could contain.
                    if (toolparameter != null && toolparameter.Writeable && toolparameter.Value != toolparameter.Default && toolparameter.MenuNumber >= 6 && toolparameter.MenuNumber <= 92 && toolparameter.MenuNumber != 9)
                    {
                        toolparameter.DefaultValue();
                    }
                }

                // Secondly load in the parameters from the macro
                foreach (var potentialParameter in pf.Parameters)
                {
                    // File entries that do not resolve to a parameter on this option are skipped
                    // without any report, and the status stays Succeeded.
                    var resolvedParameter = thisSafetyOption.Parameter(potentialParameter.MenuNumber, potentialParameter.Number);
                    if (resolvedParameter != null)
                    {
                        var resolvedParameterName = resolvedParameter.Name;

                        // Find from the parameter list first
                        var existingParameter = this.ViewParameters.FirstOrDefault(x => x.Name == resolvedParameter.Name) as ISafetyParameter;
                        if (existingParameter != null)
                        {
                            // The value is assigned only when it differs, which avoids marking an
                            // unchanged parameter as modified.
                            if (potentialParameter.Value != existingParameter.Value)
                            {
                                existingParameter.Value = potentialParameter.Value;
                            }
                        }
                        else
                        {
                            // A parameter not yet in the view is generated through the factory. If
                            // the factory returns null, the value from the file is dropped.
                            existingParameter = this.ParameterFactory.GenerateSafetyParameter(resolvedParameterName, null, true);
                            if (existingParameter != null)
                            {
                                if (potentialParameter.Value != existingParameter.Value)
                                {
                                    existingParameter.Value = potentialParameter.Value;
                                }
                            }
                        }
                    }
                }
            }

            return status;
        }

        /// <summary>
        ///   Export the parameters to a view file.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="allParameters">if set to <c>true</c> [all parameters].</param>
        /// <returns>Save return code</returns>
        public ParameterFileStatus SaveToMacroFile(string filename, bool allParameters = false)
        {
            var safetyOption = this.ViewDevice as IOption;
            var file = new ParameterFile { FileType = ParameterFileType.ApplicationFile };
            file.Create(filename);

            file.Classifier = safetyOption.Classifier;
            file.Mode = safetyOption.Mode;
            file.Region = safetyOption.Region;
            file.Model = safetyOption.Model;

            // For each of the parameters in the view
            foreach (var parameter in this.ViewParameters.OfType<ISafetyParameter>())
            {
                // If the parameter is writeable, or all parameters are stored, include it in the XML
                if (allParameters || parameter.Writeable)
                {
                    file.AddParameter(parameter);
                }
            }

            return file.Save();
        }

        /// <summary>
        ///   Saves the parameters used to configure the safety option only.
        /// </summary>
        /// <param name="filename">The file name.</param>
        /// <returns>Save return code</returns>
        public ParameterFileStatus SaveConfigurationProfile(string filename)
        {
            var safetyOption = this.ViewDevice as IOption;
            var file = new ParameterFile { FileType = ParameterFileType.ApplicationFile };
            file.Create(filename);

            file.Classifier = safetyOption.Classifier;
            file.Mode = safetyOption.Mode;
            file.Region = safetyOption.Region;
            file.Model = safetyOption.Model;

            // For each of the parameters in the view
            foreach (var toolparameter in this.ViewParameters.OfType<ISafetyParameter>())
            {
                // Only user-changed, writeable values in the configuration menus are written, so
                // the profile holds differences from the defaults rather than a full parameter
                // set.
                if (toolparameter != null && toolparameter.Writeable && toolparameter.Value != toolparameter.Default)
                {
                    var menu = toolparameter.MenuNumber;
                    if (menu >= 6 && menu <= 92 && menu != 9)
                    {
                        file.AddParameter(toolparameter);
                    }
                }
            }

            return file.Save();
        }

        /// <summary>
        ///   Called by the view
        /// </summary>
        /// <returns>IEnumerable&lt;System.String&gt;.</returns>
        public IEnumerable<string> FileList(string path, string ext)
        {
            // Only the top directory is searched. The extension is given without its dot.
            return Directory.GetFiles(path, "*." + ext, SearchOption.TopDirectoryOnly);
        }

        /// <summary>
        ///   Called just before the safety controller option items are updated.
        ///   Returns a pass/fail flag used to determine if the save should be aborted.
        /// </summary>
        /// <returns>A pass/fail flag to determine if the save should be aborted.</returns>
        internal ValidationCode PreSave()
        {
            var safetyOption = this.ViewDevice as IOption;
            if (safetyOption == null)
            {
                // A missing option fails the pre-save check without calling the safety manager.
                return ValidationCode.SystemFailed;
            }

            return safetyOption.SafetyManager().PreSaveTasks(this);
        }

        /// <summary>
        ///   Called to do any post-save tasks required
        /// </summary>
        internal void PostSave()
        {
            var safetyOption = this.ViewDevice as IOption;
            if (safetyOption == null)
            {
                return;
            }

            safetyOption.SafetyManager().PostSaveTasks();
        }

        #region Implementation of ICommitData

        /// <summary>
        ///   Occurs when [commit properties changed].
        /// </summary>
        public event EventHandler CommitPropertiesChanged;

        /// <summary>
        ///   Occurs when [data committed].
        /// </summary>
        public event EventHandler<CommittedDataEventArgs> DataCommitted;

        /// <summary>
        ///   Gets a value indicating whether this instance is committing data.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is committing data; otherwise, <c>false</c>.
        /// </value>
        public bool IsCommittingData
        {
            get
            {
                return this._isCommittingData;
            }

            private set
            {
                if (value != this._isCommittingData)
                {
                    this._isCommittingData = value;
                    this.RaiseEvent(this.CommitPropertiesChanged);
                }
            }
        }

        /// <summary>
        ///   Gets a value indicating whether this instance is data modified.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is data modified; otherwise, <c>false</c>.
        /// </value>
        public bool IsDataModified
        {
            get
            {
                // False whenever the databases are out of sync, so the editor never reports
                // changes in that state.
                return this.AreDatabasesSynced && (this.EncoderSetup.UserUnitViewModel.HasUnsavedChanges || this.ViewParameters.OfType<ISafetyParameter>().Any(viewParameter => viewParameter.ModifiedByUser));
            }
        }

        /// <summary>
        ///   Undoes the data changes.
        /// </summary>
        public void UndoDataChanges()
        {
            // Not supported, so callers of ICommitData3 must not invoke it.
            throw new NotSupportedException();
        }

        /// <summary>
        ///   Called before committing data.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if we can commit; otherwise, <c>false</c>.
        /// </returns>
        public bool PreCommitData()
        {
            // Commit proceeds only when a project login is held or obtained here.
            if (this.CoerceIsLoggedIn() == false)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        ///   Called after committing data.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if we can commit; otherwise, <c>false</c>.
        /// </returns>
        public bool PostCommitData()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        ///   Commits the data.
        /// </summary>
        /// <returns><c>true</c> if the commit action succeeds; otherwise <c>false</c>.</returns>
        public CommitDataResult CommitData()
        {
            var commitDataResult = CommitDataResult.Success;
            // IsCommittingData is not reset if a commit throws. It stays true and no DataCommitted
            // event is raised.
            this.IsCommittingData = true;
            // The return code of PreSave is ignored here, so a failing pre-save check does not
            // stop the commit.
            this.PreSave();

            // This will update IsDataModified, which is used when committing to determine which
            // parameters need a write
            this.ValidateCachedValues();
            // Only parameters flagged ModifiedByUser are written to the device. Any negative
            // Commit result marks the whole commit as failed, but the remaining parameters are
            // still written.
            foreach (var viewParameter in this.ViewParameters.OfType<ISafetyParameter>().Where(p => p.ModifiedByUser))
            {
                if (viewParameter.Commit() < 0)
                {
                    commitDataResult = CommitDataResult.Failure;
                }
            }

            this.IsCommittingData = false;
            this.PostSave();

            this.DataCommitted?.Invoke(this, new CommittedDataEventArgs(commitDataResult));
            return commitDataResult;
        }

        #endregion Implementation of ICommitData

        /// <summary>
        ///   Helper to see if the data can be committed. If this returns true, the commit button is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can be committed; otherwise, <c>false</c>.
        /// </value>
        public bool CanCommitData => this.ViewDevice.OnlineState == OnlineState.Online;

        internal ValidationCode Validate()
        {
            var retVal = ValidationCode.Success;
            // Both message lists are rebuilt on every call, so messages from earlier runs do not
            // pile up.
            this.WarningMessages.Clear();
            this.InformationMessages.Clear();

            // There may be more things to be validated in the future, but it was decided
            // that we don't want to have the overall save blocked from a failure of any of these
            // validations. Validation is logged instead, and perhaps some visual feedback provided.
            var executionTimeValidationCode = this.ValidateExectutioTime();
            // Only the execution-time result is returned. The callers that revalidate on change
            // discard it.
            if (executionTimeValidationCode != ValidationCode.Success)
            {
                retVal = executionTimeValidationCode;
            }

            return retVal;
        }

        protected void RefreshCachedParameterValues()
        {
            foreach (var safetyParameter in this.ViewParameters.OfType<ISafetyParameter>())
            {
                safetyParameter.RefreshCachedValue();
            }
        }

        private bool CoerceIsLoggedIn()
        {
            var safetyOption = this.ViewDevice as IOption;
            if (safetyOption == null)
            {
                return false;
            }

            var safetyManager = safetyOption.SafetyManager();
            // The login prompt appears if the project is not logged in or the session cannot
            // start. The final state is read back afterwards, so a cancelled login returns false.
            if (safetyManager.IsProjectLoggedIn == false || safetyManager.StartSession(safetyManager.LidWrapper) == false)
            {
                safetyManager.ExecuteLoginCommand(false);
            }

            return safetyManager.IsProjectLoggedIn;
        }

        private void RefreshHelp()
        {
            var currentViewModel = this.SelectedViewModel;
            if (currentViewModel != null)
            {
                currentViewModel.RefreshHelp();
            }
        }

        private void ValidateCachedValues()
        {
            var updateRequiredCount = 0;
            // Cast assumes every view parameter is a SafetyParameter, and it throws otherwise.
            foreach (var viewParameter in this.ViewParameters.Cast<SafetyParameter>())
            {
                if (!viewParameter.ValidateDeviceValue())
                {
                    updateRequiredCount++;
                }
            }

            // A single dialog is shown no matter how many parameters differ.
            if (updateRequiredCount > 0)
            {
                var msg = $"{updateRequiredCount} parameter(s) have different values in the underlying view model and device values used in the caching layer.";
                Logger.Warn(msg);
                MessageDialog.Warning("Connect has detected that the safety configuration has been modified externally. Please close and re-open Safety Setup.");
            }
        }

        internal void CheckMissingViewParameters()
        {
            // Get the set of all writable parameters in the device, and compare with those
            // parameters in the custom view model to see if any are missing. The most likely
            // reason for ending up with missing parameters is that they are from a new version.
            // This ensures the customer has SOME settings for any device parameters by defaulting them.
            // Default value is used because if we attempt to guess at a value, it may be incorrect
            // and may cause them to loose safety.
            var comparer = new ParameterNumberComparer();
            // Writable device parameters are matched to view parameters by menu and number, not by
            // reference.
            var missingParameters = ((IDeviceParameterAccessor)this.ViewDevice).Parameters.Where(p => p.Writeable).ToArray().Except(this.ViewParameters.ToArray(), comparer).ToArray();

            if (missingParameters.Any())
            {
                foreach (var missingParameter in missingParameters)
                {
                    // Parameters flagged NoDefault are skipped, and a missing parameter stays
                    // unset rather than being guessed.
                    if (missingParameter != null && !missingParameter.NoDefault && missingParameter.Writeable)
                    {
                        var toolItem = this.ParameterFactory.GenerateSafetyParameter(missingParameter.Name, null, true);
                        if (toolItem == null)
                        {
                            Logger.Error("Could not find parameter " + missingParameter.Name);
                        }

                        if (toolItem != null && toolItem.Value != toolItem.Default)
                        {
                            toolItem.Value = toolItem.Default;
                            Logger.Warn("Defaulting MISSING parameter " + toolItem.Name + " that exists in the view model but is not included in the safety setup.");
                        }
                    }
                }
            }
        }

        internal void CheckWritableParametersAreCloneable()
        {
            Logger.Debug("Checking that all writable parameters are also cloneable.");

            // Get the set of all writable parameters which are NOT cloneable. These all need
            // changes in the SK to make them cloneable.
            var nonCloneableParameters = ((IDeviceParameterAccessor)this.ViewDevice).Parameters.Where(p => p.Writeable && !p.Cloneable).ToArray();

            if (nonCloneableParameters.Any())
            {
                foreach (var nonCloneableParameter in nonCloneableParameters)
                {
                    Logger.Warn("Writable parameter " + nonCloneableParameter.Identifier + " is not cloneable.");
                }

                Logger.Warn($"There are {nonCloneableParameters.Length} writable parameters which are not cloneable.");
            }
        }

        #region Validation

        /// <summary>
        /// Equality uses menu and parameter number only. Null never equals anything, including
        /// another null.
        /// </summary>
        private class ParameterNumberComparer : IEqualityComparer<IParameter>
        {
            public bool Equals(IParameter x, IParameter y)
            {
                // Parameters are the same if their numbers and menu numbers are the same.
                return x != null && y != null && x.MenuNumber == y.MenuNumber && x.Number == y.Number;
            }

            public int GetHashCode(IParameter obj)
            {
                // Just XOR'ing the hashcode for both numbers for a quick and dirty hash.
                return obj.MenuNumber.GetHashCode() ^ obj.Number.GetHashCode();
            }
        }

        private ValidationCode ValidateExectutioTime()
        {
            var executionTimeValidationCode = ValidationCode.Success;

            // Determine whether the worst case execution duration of the safety setup is within the limit.
            var bufferTimeInMicroseconds = 100;
            var encoderChannels = this.EncoderSetup.EncoderChannels;
            var functions = this.FunctionsSetup.Functions;
            var allBoundaryInputs = this.InputsSetup.AllBoundaryInputs;
            var allBoundaryOutputs = this.OutputsSetup.AllBoundaryOutputs;

            // Get execution duration
            if (this._functionDurationCalculator == null)
            {
                this.InitialiseExecutionDurationCalculator();
            }

            var worstCaseExecutionDuration = this._functionDurationCalculator.GetWorstCaseExecution(encoderChannels, functions, allBoundaryInputs, allBoundaryOutputs);

            // Override the property in the safety option with the latest calculated duration
            this.SaveExecutionDurationToModuleProperty(worstCaseExecutionDuration);

            // A zero duration produces neither a warning nor an information message, and the
            // result stays Success. The zero value is still written to the module property above.
            if (worstCaseExecutionDuration != TimeSpan.Zero)
            {
                // The warning threshold is the limit minus a 100 microsecond buffer, so a setup
                // within 100 µs of the limit already warns. Example: with a limit of 1000 µs and a
                // worst case of 950 µs, 950 > 900, so the warning reports a violation of 950 -
                // 1000 + 100 = 50 µs and a maximum of 900 µs.
                if (worstCaseExecutionDuration.TotalMicroseconds() > FunctionExecutionDurationCalculator.ExecutionDurationLimit.TotalMicroseconds() - bufferTimeInMicroseconds)
                {
                    var violation = worstCaseExecutionDuration.TotalMicroseconds() - FunctionExecutionDurationCalculator.ExecutionDurationLimit.TotalMicroseconds() + bufferTimeInMicroseconds;
                    var maxPossibleCalculatedTime = FunctionExecutionDurationCalculator.ExecutionDurationLimit.TotalMicroseconds() - bufferTimeInMicroseconds;
                    this.WarningMessages.Add(string.Format(Strings.SR.WarningMessage_WorstCaseExecutionDuration, worstCaseExecutionDuration.TotalMicroseconds(), maxPossibleCalculatedTime, violation));
                    executionTimeValidationCode = ValidationCode.FunctionCalculatedExecutionTimeOverLimit;
                }
                else
                {
                    // Headroom is what remains below the limit after the buffer. Example: with a
                    // limit of 1000 µs and a worst case of 700 µs, the headroom is 1000 - (700 +
                    // 100) = 200 µs against a maximum of 900 µs.
                    var headRoom = FunctionExecutionDurationCalculator.ExecutionDurationLimit.TotalMicroseconds() - (worstCaseExecutionDuration.TotalMicroseconds() + bufferTimeInMicroseconds);
                    var maxPossibleCalculatedTime = FunctionExecutionDurationCalculator.ExecutionDurationLimit.TotalMicroseconds() - bufferTimeInMicroseconds;
                    this.InformationMessages.Add(string.Format(Strings.SR.InfoMessage_WorstCaseExecutionDuration, worstCaseExecutionDuration.TotalMicroseconds(), headRoom, maxPossibleCalculatedTime));
                }
            }

            return executionTimeValidationCode;
        }

        #endregion Validation

        #region Event handlers

        private void OnViewParameters_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // only respond to additions as any removals will not require an update
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // get a list of just added InputSelectorParameters
                var selectorParameters = e.NewItems.OfType<InputSelectorParameter>();
                this.UpdateSystemResetInputs(selectorParameters);
            }
        }

        private void OnEncoderTypeChanged(object sender, EventArgs e)
        {
            this.Validate();
        }

        private void OnParentDrive_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Mode changes are handled. All other drive property changes are ignored.
            if (e.PropertyName != nameof(IDrive.Mode))
            {
                return;
            }

            // will be null if this event is raised during disposal of the drive.
            var drive = sender as IDevice;

            if (drive == null)
            {
                return;
            }

            // The view closes when the mode changes either into or out of Parameter mode.
            // _driveMode holds the previous mode and is updated afterwards for the next
            // comparison.
            if ((drive.Mode.Value == (long)ProductMode.Parameter) || (this._driveMode.Value == (long)ProductMode.Parameter))
            {
                Logger.Debug("Closing Safety Setup because drive mode has changed from {0} to {1}", this._driveMode.Caption, drive.Mode.Caption);

                var workspaceManager = this._workspaceManager.Value;

                // Only the first open view bound to this device is closed.
                IView safetyViewModel = workspaceManager.Views.FirstOrDefault(v => v.AssociatedObject == this.ViewDevice);

                if (safetyViewModel != null)
                {
                    workspaceManager.CloseView(safetyViewModel.UniqueId);
                }
            }

            this._driveMode = drive.Mode;
        }

        public override void OnViewActivated()
        {
            this.RefreshHelp();
            base.OnViewActivated();
        }

        private void OnNetworkSetup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to the network configuration or fieldbus module trigger revalidation.
            if (new[] { "NetworkConfiguration", "SelectedFieldbusModule" }.Contains(e.PropertyName))
            {
                this.Validate();
            }
        }

        private void OnInputOutputManagerConnectionsChanged(object sender, EventArgs e)
        {
            this.Validate();
        }

        private void OnFunctionSetupOnFunctionsChanged(object sender, EventArgs eventArgs)
        {
            this.Validate();
        }

        #endregion Event handlers
    }
}
