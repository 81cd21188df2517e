/*
 * Base view model for a dialog that transports safety configuration between the open drive's
 * safety option and drives in a chosen project, in the direction given by IsImport. The
 * constructor fills imports, wraps the safety manager's option in CurrentConfig, pairs with the
 * current project and finds setup views open for the target options. Each change of PairedProject
 * rebuilds the PairedConfig list by classifying every drive's safety slot against the current
 * option, then recomputes the warning and info text. Ok logs in to the targets, asks for
 * confirmation, processes each selected config and records the outcome in a private state that
 * UpdateMessages turns into messages. Subclasses supply the direction, the texts, the target
 * options and the rules that lock further changes after a run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Services.UI.Workspace;
using FenveZa.Slots;
using FenveZa.UICommon.WPFCustomControls;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Projects.Commands;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Virgo.Views.Options.SafetyViews.Extensions;
using FenveZa.Virgo.Views.Options.SafetyViews.ImportExport;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations;
using IProject = FenveZa.Virgo.ProjectActivity.IProject;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.ImportExport
{
    public abstract class TransportDialogViewModel : DialogViewModel
    {
        /// <summary>
        /// Progress and outcome of the last Ok run. Every real change of UpdateState rebuilds the
        /// messages; None means no result is shown.
        /// </summary>
        private enum DialogUpdateState
        {
            None,
            Updating,
            Cancelled,
            Failed,
            Succeeded,
            SomeFailedSomeSucceeded,
        }

        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        #region Fields

        /// <summary>
        /// Filled by IoC.SatisfyImports in the constructor, which must happen before PairedProject
        /// is first set because that reads the current project from here.
        /// </summary>
        [Import]
        private IProjectManager _projectManager;

        [Import("Virgo.Activity.Project.WorkspaceManager", typeof(IWorkspaceManager))]
        private IWorkspaceManager _workspaceManager;

        private IProject _pairedProject;
        /// <summary>
        /// Null when there are no target options, otherwise only those targets that have an open
        /// setup view, so the array may be empty.
        /// </summary>
        private IView[] _targetSafetySetupViews;
        private bool _isAnyTargetViewOpen;
        private bool _isShowingAllPairedConfigs;
        /// <summary>
        /// Gates both project selection commands; true after construction, afterwards set from
        /// GetCanChangeProject at the end of Ok.
        /// </summary>
        private bool _canSelectProject;
        private bool _canEditDriveSelections;
        /// <summary>
        /// Computed only in the PairedProject setter, right after PairedConfigs is rebuilt, because
        /// the message depends on that list.
        /// </summary>
        private string _projectWarningMessage;
        private DialogUpdateState _updateState;
        private string _infoMessage;
        private ICommand _selectExternalProjectCommand;
        private ICommand _selectCurrentProjectCommand;
        private ICommand _closeActiveViewsCommand;
        private ICommand _okCommand;
        /// <summary>
        /// Looked up by name on the first external selection and kept; the handler is attached to
        /// it only while an open is pending.
        /// </summary>
        private Command _openProjectCommand;

        #endregion

        #region Public properties

        /// <summary>
        /// When true, FindPairedConfigs leaves out drives whose safety slot holds no safety option,
        /// and the flag is passed to PairedConfig.Process as the direction.
        /// </summary>
        public abstract bool IsImport { get; }
        public abstract string CommandTitle { get; }
        public abstract string PairedConfigsSectionTitle { get; }
        public abstract string PairedConfigsSectionToolTip { get; }
        public abstract string CurrentConfigSectionTitle { get; }
        public abstract string CurrentConfigSectionToolTip { get;  }
        protected abstract string NoSelectedDrivesMessage { get; }

        public CurrentConfig CurrentConfig { get; }

        public IProject PairedProject
        {
            get { return _pairedProject; }
            // Order matters: the list is rebuilt before GetProjectWarningMessage reads it, and
            // UpdateMessages uses both. Assigning the same reference does nothing.
            private set
            {
                if (_pairedProject != value)
                {
                    _pairedProject = value;
                    RaisePropertyChanged("PairedProject");
                    RaisePropertyChanged("CurrentProjectIsPairedProject");
                    RebuildPairedConfigs();                  
                    _projectWarningMessage = GetProjectWarningMessage();
                    UpdateMessages();
                }
            }
        }

        /// <summary>
        /// Compares project file paths case-insensitively, not references, so a second instance
        /// loaded from the current project's file still counts as the current project.
        /// </summary>
        public bool CurrentProjectIsPairedProject
        {
            get
            {
                return AreProjectsEqual(_projectManager.CurrentProject, PairedProject);
            }
        }

        public PairedConfig[] PairedConfigs { get; private set; }

        /// <summary>
        /// RebuildPairedConfigs copies this value into CanEditDriveSelections, so a project without
        /// transportable drives starts with selections locked.
        /// </summary>
        public bool HasAvailablePairedConfigs
        {
            get { return PairedConfigs.Any(s => s.CanBeTransported); }
        }

        public bool HasProhibitedPairedConfigs
        {
            get { return PairedConfigs.Any(s => !s.IsCompatible); }
        }

        public bool IsAnyTargetViewOpen
        {
            get { return _isAnyTargetViewOpen; }
            set
            {
                if (_isAnyTargetViewOpen != value)
                {
                    _isAnyTargetViewOpen = value;
                    RaisePropertyChanged("IsAnyTargetViewOpen");
                    UpdateMessages();
                }
            }
        }

        /// <summary>
        /// Restart runs first so a finished result is cleared while selections are still editable;
        /// then configs that are not compatible are hidden unless all are shown.
        /// </summary>
        public bool IsShowingAllPairedConfigs
        {
            get { return _isShowingAllPairedConfigs; }
            set
            {
                if (_isShowingAllPairedConfigs != value)
                {
                    Restart();
                    _isShowingAllPairedConfigs = value;
                    RaisePropertyChanged("IsShowingAllPairedConfigs");
                    UpdatePairedConfigsVisibility();
                }
            }
        }

        /// <summary>
        /// Also decides whether Restart may clear a finished result: once a run leaves this false,
        /// the result message stays until the project changes.
        /// </summary>
        public bool CanEditDriveSelections
        {
            get { return _canEditDriveSelections; }
            private set
            {
                if (_canEditDriveSelections != value)
                {
                    _canEditDriveSelections = value;
                    RaisePropertyChanged("CanEditDriveSelections");
                }
            }
        }

        /// <summary>
        /// Set only by UpdateMessages; null when there are no info lines.
        /// </summary>
        public string InfoMessage
        {
            get { return _infoMessage; }
            private set
            {
                if (_infoMessage != value)
                {
                    _infoMessage = value;
                    RaisePropertyChanged(() => InfoMessage);
                }
            }
        }

        #endregion

        #region Commands

        public ICommand SelectExternalProjectCommand
        {
            get
            {
                // Both selection commands are created once, on first access, and share the
                // CanSelectProject predicate.
                return _selectExternalProjectCommand ??
                    (_selectExternalProjectCommand = new DelegateCommand(SelectExternalProject, CanSelectProject));
            }
        }

        public ICommand SelectCurrentProjectCommand
        {
            get
            {
                return _selectCurrentProjectCommand ??
                    (_selectCurrentProjectCommand = new DelegateCommand(SelectCurrentProject, CanSelectProject));
            }
        }

        public ICommand CloseActiveViewsCommand
        {
            get
            {
                return _closeActiveViewsCommand ??
                    (_closeActiveViewsCommand = new DelegateCommand(CloseActiveViews));
            }
        }

        /// <summary>
        /// Enabled only while at least one config is selected and no target setup view is open.
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                return _okCommand ??
                    (_okCommand = new DelegateCommand(Ok, CanOk));
            }
        }

        #endregion

        #region Constructor

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "The SafetyOption is not owned by this object.")]
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", Justification = "The CurrentConfig is not owned by this object")]
        internal TransportDialogViewModel(SafetyManager safetyManager)
            : base(safetyManager)
        {
            // FindSelectedTargetSafetyOptions, called by UpdateTargetViews below, is a subclass
            // override and runs here, before any subclass constructor body.
            IoC.SatisfyImports(this);
            // Must exist before PairedProject is set, because FindPairedConfigs compares every
            // drive's slot with CurrentConfig.SafetyOption.
            CurrentConfig = new CurrentConfig(safetyManager.SafetyOption);        
            PairedProject = _projectManager.CurrentProject;
            UpdateTargetViews();
            _canSelectProject = true;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Detaches from every paired config and from the open project command so those objects
        /// stop calling back into this view model.
        /// </summary>
        public override void Dispose()
        {
            foreach (var config in PairedConfigs)
            {
                config.SelectedChanged -= OnPairedConfig_SelectedChanged;
            }
            if (_openProjectCommand != null)
            {
                _openProjectCommand.PropertyChanged -= OnOpenProjectCommand_PropertyChanged;
            }

            base.Dispose();
        }

        #endregion

        #region Overrides

        internal override ResizeMode WindowResizeMode
        {
            get { return ResizeMode.CanResizeWithGrip; }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Target options feed both the open-view check and the logins in Ok. The two GetCan hooks
        /// receive whether every processed config succeeded.
        /// </summary>
        protected abstract IOption[] FindSelectedTargetSafetyOptions();
        protected abstract bool GetCanChangeProject(bool success);
        protected abstract bool GetCanEditDriveSelections(bool success);
        protected abstract bool IsAllProcessedMessageRelevant();

        /// <summary>
        /// Old configs are unsubscribed first so discarded ones no longer trigger Restart and
        /// UpdateMessages.
        /// </summary>
        protected virtual void RebuildPairedConfigs()
        {
            if (PairedConfigs != null)
            {
                foreach (var config in PairedConfigs)
                {
                    config.SelectedChanged -= OnPairedConfig_SelectedChanged;
                }
            }
            // A null result, returned when there is no paired project, becomes an empty array so
            // the Any calls in other members work on it.
            PairedConfigs = FindPairedConfigs() ?? new PairedConfig[0];
            foreach (var config in PairedConfigs)
            {
                config.SelectedChanged += OnPairedConfig_SelectedChanged;
            }
            RaisePropertyChanged("PairedConfigs");
            UpdatePairedConfigsVisibility();
            RaisePropertyChanged("HasAvailablePairedConfigs");
            RaisePropertyChanged("HasProhibitedPairedConfigs");
            CanEditDriveSelections = HasAvailablePairedConfigs;
            // Resets any finished result for the new list; if the state is already None this does
            // not rebuild messages, which the PairedProject setter does afterwards.
            UpdateState = DialogUpdateState.None;
        }

        /// <summary>
        /// Finds, for each target option, the first workspace view with the safety setup id whose
        /// associated object is that same option instance. Example: three targets with one open
        /// setup view give a one element array and IsAnyTargetViewOpen true.
        /// </summary>
        protected void UpdateTargetViews()
        {
            IOption[] targetSafetyOptions = FindSelectedTargetSafetyOptions();
            if (targetSafetyOptions == null || targetSafetyOptions.Length == 0)
            {
                _targetSafetySetupViews = null;
            }
            else
            {
                var views = new List<IView>();
                // ReSharper disable once ForCanBeConvertedToForeach
                for (int i = 0; i < targetSafetyOptions.Length; i++)
                {
                    IOption targetSafetyOption = targetSafetyOptions[i];
                    IView view = _workspaceManager.Views.FirstOrDefault(v => 
                        v.ViewInfo.ViewId == "Virgo.Views.Options.SafetyViews.SafetySetup" && 
                        v.AssociatedObject == targetSafetyOption);
                    if (view != null)
                    {
                        views.Add(view);
                    }
                }
                _targetSafetySetupViews = views.ToArray();
            }
            // Setting this rebuilds the messages and, through CanOk, blocks Ok while any target
            // view stays open.
            IsAnyTargetViewOpen = _targetSafetySetupViews != null && _targetSafetySetupViews.Length > 0;
        }

        /// <summary>
        /// A selection change drops a finished result, when still editable, and refreshes the
        /// firmware and no-selection hints.
        /// </summary>
        protected virtual void OnPairedConfig_SelectedChanged(object sender, EventArgs e)
        {
            Restart();
            UpdateMessages();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Devices that are not drives are skipped. A drive whose safety slot holds a device that
        /// is not an IOption gets no compatibility; a warning is logged and the drive is left out.
        /// </summary>
        private PairedConfig[] FindPairedConfigs()
        {
            if (PairedProject == null)
            {
                return null;
            }
            var configs = new List<PairedConfig>();
            // ReSharper disable once LoopCanBeConvertedToQuery
            foreach (var device in PairedProject.Devices)
            {
                var drive = device as IDrive;
                if (drive != null)
                {
                    SourceTargetCompatibility? compatibility = null;
                    // The safety slot is the first fixed safety slot that lists at least one
                    // safety option among its available classifiers.
                    ISlot safetySlot = drive.Slots.FirstOrDefault(s => s.SlotType == SlotType.SafetyFixed && s.Available.Any(a => a.IsSafetyOption()));
                    IOption pairedSafetyOption = null;
                    // No such slot: only export can list this drive, with no slot number.
                    if (safetySlot == null)
                    {
                        compatibility = SourceTargetCompatibility.TargetNoSafetySlots;
                    }
                    else if (safetySlot.Device == null)
                    {
                        // Empty slot: the result depends on whether the slot would accept a
                        // classifier equal to the current option's when versions are ignored.
                        bool sameDerivative = safetySlot.Available.Any(c => c.EqualsIgnoreVersion(CurrentConfig.SafetyOption.Classifier));
                        compatibility = sameDerivative ? 
                            SourceTargetCompatibility.TargetEmptySlotSameDerivative : 
                            SourceTargetCompatibility.TargetEmptySlotDifferentDerivative;
                    }
                    else
                    {
                        // An option in the slot becomes the paired option only if its classifier
                        // is a safety option; anything else counts as an occupied slot.
                        var option = safetySlot.Device as IOption;
                        if (option != null)
                        {
                            if (option.Classifier.IsSafetyOption())
                            {
                                pairedSafetyOption = option;

                                // The same instance as the current option means source and target
                                // are one module.
                                if (pairedSafetyOption == CurrentConfig.SafetyOption)
                                {
                                    compatibility = SourceTargetCompatibility.SourceIsTarget;
                                }
                                else if (pairedSafetyOption.Classifier.EqualsIgnoreVersion(CurrentConfig.SafetyOption.Classifier))
                                {
                                    // Same derivative: only the firmware version decides between
                                    // the two same-derivative cases.
                                    bool sameFirmware = pairedSafetyOption.Classifier.FirmwareVersion == CurrentConfig.SafetyOption.Classifier.FirmwareVersion;
                                    compatibility = sameFirmware ?
                                        SourceTargetCompatibility.SameDerivativeSameFirmware :
                                        SourceTargetCompatibility.SameDerivativeDifferentFirmware;
                                }
                                else
                                {
                                    compatibility = SourceTargetCompatibility.DifferentDerivative;
                                }
                            }
                            else
                            {
                                // Slot holds some other option: classified like an empty slot but
                                // with the occupied variants.
                                bool sameDerivative = safetySlot.Available.Any(c => c.EqualsIgnoreVersion(CurrentConfig.SafetyOption.Classifier));
                                compatibility = sameDerivative ?
                                    SourceTargetCompatibility.TargetOccupiedSlotSameDerivative :
                                    SourceTargetCompatibility.TargetOccupiedSlotDifferentDerivative;
                            }
                        }
                    }

                    if (compatibility != null)
                    {
                        // Without a paired safety option the drive is listed only for export,
                        // keyed by drive and slot number; with one, the config wraps that option.
                        if (pairedSafetyOption == null)
                        {
                            if (!IsImport)
                            {
                                var config = new PairedConfig(
                                    drive,
                                    safetySlot == null ? null : safetySlot.Number,
                                    compatibility.Value);
                                configs.Add(config);
                            }
                        }
                        else
                        {
                            var config = new PairedConfig(pairedSafetyOption, compatibility.Value);
                            configs.Add(config);
                        }
                    }
                    else
                    {
                        Logger.Warn("Compatibility not determined");
                    }
                }
            }
            Logger.Debug(string.Format("Found {0} paired drives.", configs.Count));
            // Transportable configs come first, since descending order puts true before false,
            // then by drive name and address description.
            return configs
                .OrderByDescending(c => c.CanBeTransported)
                .ThenBy(c => c.DriveName)
                .ThenBy(c => c.CommsAddressDescription)
                .ToArray();
        }

        /// <summary>
        /// The setter rebuilds messages only on an actual change.
        /// </summary>
        private DialogUpdateState UpdateState
        {
            get { return _updateState; }
            set
            {
                if (_updateState != value)
                {
                    _updateState = value;
                    UpdateMessages();
                }
            }
        }

        private bool CanSelectProject()
        {
            return _canSelectProject;
        }

        /// <summary>
        /// The handler is attached before Execute, so the next property change raised by the
        /// command after this call is taken as the selection result.
        /// </summary>
        private void SelectExternalProject()
        {
            Restart();
            if (_openProjectCommand == null)
            {
                var commandManager = IoC.TryGetInstance<ICommandManager>();
                _openProjectCommand = commandManager.GetCommandByName("OpenProjectCommand");
            }
            if (_openProjectCommand != null)
            {
                var commandContext = new CommandContext("DoNotMakeActive", this, PairedProject);
                _openProjectCommand.PropertyChanged += OnOpenProjectCommand_PropertyChanged;
                _openProjectCommand.Execute(commandContext);
            }
        }

        private void SelectCurrentProject()
        {
            Restart();
            PairedProject = _projectManager.CurrentProject;
        }

        /// <summary>
        /// Detaches on the first notification, whatever property changed, so each selection is
        /// handled once. A null project or the already paired file is ignored.
        /// </summary>
        private void OnOpenProjectCommand_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            _openProjectCommand.PropertyChanged -= OnOpenProjectCommand_PropertyChanged;

            var projectCommand = sender as IProjectCommand;
            if (projectCommand != null)
            {
                IProject project = projectCommand.Project;
                if (project != null && !AreProjectsEqual(project, PairedProject))
                {
                    // If the chosen file is the current project's, the live current project
                    // instance is paired instead of the one returned.
                    if (AreProjectsEqual(project, _projectManager.CurrentProject))
                    {
                        PairedProject = _projectManager.CurrentProject;
                    }
                    else
                    {
                        PairedProject = project;
                    }
                }
            }
        }

        private bool CanOk()
        {
            return PairedConfigs.Any(c => c.IsSelected) && !IsAnyTargetViewOpen;
        }

        /// <summary>
        /// Example of the outcome: three selected configs with two successes give
        /// SomeFailedSomeSucceeded, none give Failed, all three give Succeeded.
        /// </summary>
        private void Ok()
        {
            UpdateState = DialogUpdateState.Updating;

            if (!CoerceIsLoggedInToTargets())
            {
                UpdateState = DialogUpdateState.Cancelled;
                return;
            }

            MessageBoxResult result = MessageDialog.Show(
                SR.ImportExport_ConfirmationQuestion,
                CommandTitle,
                MessageBoxButton.OKCancel,
                MessageBoxImage.Exclamation,
                MessageBoxResult.OK,
                MessageBoxFlags.None);
            if (result == MessageBoxResult.Cancel)
            {
                UpdateState = DialogUpdateState.Cancelled;
                return;
            }

            int processed = 0;
            int successfullyProcessed = 0;

            // The wait cursor is disposed after the loop even if a Process call throws.
            using (new WaitCursor())
            {
                foreach (var config in PairedConfigs.Where(c => c.IsSelected))
                {
                    processed++;
                    bool thisSucceeded = config.Process(IsImport, CurrentConfig);
                    if (thisSucceeded)
                    {
                        successfullyProcessed++;
                    }
                }
            }

            // With no selected configs both counts stay zero and the run counts as all successful.
            bool allSuccessful = (successfullyProcessed == processed);

            // No change notification is raised for this field; RaiseAllPropertiesChanged at the
            // end makes the bindings read the new state.
            _canSelectProject = GetCanChangeProject(allSuccessful);
            CanEditDriveSelections = GetCanEditDriveSelections(allSuccessful);

            if (successfullyProcessed == processed)
            {
                UpdateState = DialogUpdateState.Succeeded;
            }
            else if (successfullyProcessed == 0)
            {
                UpdateState = DialogUpdateState.Failed;
            }
            else
            {
                UpdateState = DialogUpdateState.SomeFailedSomeSucceeded;
            }

            RaiseAllPropertiesChanged(); // tell wpf to update the Commands
        }

        /// <summary>
        /// Stops at the first target whose login does not succeed, so later targets are not asked.
        /// An empty target array gives true.
        /// </summary>
        private bool CoerceIsLoggedInToTargets()
        {
            IOption[] targetSafetyOptions = FindSelectedTargetSafetyOptions();
            bool allSuccessful = true;
            foreach (IOption targetSafetyOption in targetSafetyOptions)
            {
                if (!CoerceIsLoggedInToTarget(targetSafetyOption))
                {
                    allSuccessful = false;
                    break;
                }
            }

            return allSuccessful;
        }

        /// <summary>
        /// When not logged in, runs the login command and reports whether the project is logged in
        /// afterwards, so a cancelled or failed login yields false.
        /// </summary>
        private bool CoerceIsLoggedInToTarget(IOption targetSafetyOption)
        {
            SafetyManager safetyManager = targetSafetyOption.SafetyManager();
            if (safetyManager.IsProjectLoggedIn)
            {
                return true;
            }
            safetyManager.ExecuteLoginCommand(true);
            return safetyManager.IsProjectLoggedIn;
        }

        /// <summary>
        /// Tries to close every tracked view even after one fails, but refreshes the list only if
        /// all closes succeeded; otherwise the old views and the warning stay.
        /// </summary>
        private void CloseActiveViews()
        {
            if (_targetSafetySetupViews != null && _targetSafetySetupViews.Length > 0)
            {
                bool successful = true;
                // ReSharper disable once ForCanBeConvertedToForeach
                for (int i = 0; i < _targetSafetySetupViews.Length; i++)
                {
                    IView view = _targetSafetySetupViews[i];
                    bool s = _workspaceManager.CloseView(view.UniqueId);
                    successful &= s;
                }
                if (successful)
                {
                    UpdateTargetViews();
                }
            }
        }

        /// <summary>
        /// Only returns to None when a run has happened and selections are still editable, so a
        /// locked dialog keeps its outcome message.
        /// </summary>
        private void Restart()
        {
            if (UpdateState != DialogUpdateState.None && CanEditDriveSelections)
            {
                UpdateState = DialogUpdateState.None;
            }
        }

        /// <summary>
        /// Incompatible configs are visible only while all configs are shown.
        /// </summary>
        private void UpdatePairedConfigsVisibility()
        {
            foreach (var c in PairedConfigs)
            {
                c.IsVisible = IsShowingAllPairedConfigs || c.IsCompatible;
            }
        }

        /// <summary>
        /// Checks run in order and the first match wins. Example: a project whose drives yield no
        /// configs gets ProjectHasNoSafetyModules, while one whose configs are all untransportable
        /// gets ProjectHasNoSelectableDrives.
        /// </summary>
        private string GetProjectWarningMessage()
        {
            string message = null;
            if (PairedProject == null)
            {
                message = "No project selected";
                Logger.Warn(message);
            }
            else if (!PairedProject.Devices.Any())
            {
                message = string.Format(SR.ImportExport_ProjectHasNoDrives, PairedProject.Name);
            }
            else if (PairedConfigs == null)
            {
                message = "No drives found";
                Logger.Warn(message);
            }
            else if (!PairedConfigs.Any())
            {
                message = string.Format(SR.ImportExport_ProjectHasNoSafetyModules, PairedProject.Name);
            }
            else if (PairedConfigs.Count(s => s.CanBeTransported) == 0)
            {
                message = string.Format(SR.ImportExport_ProjectHasNoSelectableDrives, PairedProject.Name);
            }

            return message;
        }

        /// <summary>
        /// Both line lists are built from scratch on every call from the cached project warning,
        /// the selection, open views and the update state.
        /// </summary>
        private void UpdateMessages()
        {
            var warningLines = new List<string>();
            var infoLines = new List<string>();

            if (_projectWarningMessage != null)
            {
                warningLines.Add(_projectWarningMessage);
            }

            // The selection hints appear only while no run has finished, including after a
            // cancelled one.
            if (UpdateState == DialogUpdateState.None || UpdateState == DialogUpdateState.Updating || UpdateState == DialogUpdateState.Cancelled)
            {
                if (PairedConfigs.Any(c => c.IsSelected && c.Compatibility == SourceTargetCompatibility.SameDerivativeDifferentFirmware))
                {
                    infoLines.Add(SR.ImportExport_FirmwareWillBeChanged);
                }

                // The no-selection hint is dropped when a project warning already explains why
                // nothing can be chosen.
                if (_projectWarningMessage == null && !PairedConfigs.Any(c => c.IsSelected))
                {
                    infoLines.Add(NoSelectedDrivesMessage);
                }
            }

            if (IsAnyTargetViewOpen)
            {
                warningLines.Add(SR.ImportExport_MustCloseSafetySetup);
            }

            // None and Updating add no outcome line.
            switch (UpdateState)
            {
                case DialogUpdateState.Cancelled:
                    infoLines.Add(SR.ImportExport_UpdateCancelled);
                    break;

                case DialogUpdateState.Failed:
                    warningLines.Add(SR.ImportExport_UpdateFailed);
                    break;

                case DialogUpdateState.Succeeded:
                    infoLines.Add(SR.ImportExport_UpdateSucceeded);
                    break;

                case DialogUpdateState.SomeFailedSomeSucceeded:
                    infoLines.Add(SR.ImportExport_UpdateSomeFailed);
                    break;
            }

            // Whether the all-processed note applies is left to the subclass, and it is skipped
            // while a project warning is shown.
            if (_projectWarningMessage == null && IsAllProcessedMessageRelevant())
            {
                infoLines.Add(SR.ImportExport_AllPossibleDrivesProcessed);
            }

            // Lines are joined with line breaks; an empty list gives null.
            WarningMessage = warningLines.Any() ? string.Join(Environment.NewLine, warningLines) : null;
            InfoMessage = infoLines.Any() ? string.Join(Environment.NewLine, infoLines) : null;
        }

        /// <summary>
        /// Two null projects compare equal because both paths are null; a null and a non-null
        /// project never do.
        /// </summary>
        private bool AreProjectsEqual(IProject project1, IProject project2)
        {
            string path1 = GetProjectPath(project1)?.ToLowerInvariant();
            string path2 = GetProjectPath(project2)?.ToLowerInvariant();
            return path1 == path2;
        }

        /// <summary>
        /// The path is the working directory joined with the project name plus the default project
        /// file extension.
        /// </summary>
        private string GetProjectPath(IProject project)
        {
            if (project != null)
            {
                return Path.Combine(project.WorkingDirectory,
                    project.Name + FenveZa.Virgo.ProjectActivity.Constants.FilePaths.DefaultProjectFileExtension);
            }

            return null;
        }

        #endregion
    }
}
