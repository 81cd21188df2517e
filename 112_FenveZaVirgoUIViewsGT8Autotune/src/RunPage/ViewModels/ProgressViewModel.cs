/*
 * Drives one autotune run from the run page and exposes its state for binding. Initialise must run
 * first: it caches the config and the AutoTune, control word and revertible parameters, and
 * subscribes to the sequencer's trip flag. Callers then use PrepareAutotune, StartAutotune and
 * FinishAutotune in that order, and DeactivatePage resets the page. Each real change of RunState
 * or ResultState re-evaluates the result messages, raises StateChanged and updates the progress
 * stages; a RunState change also starts or stops the timer. A trip while the run is in progress
 * sets ResultState to Tripped.
 */
using System;
using NLog;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Config;
using FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Options;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Main.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Parameters;
using FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.Options;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Sequencer;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Enums;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.IconMessages.Utilities;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.IconMessages.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.ViewModels
{
    internal class ProgressViewModel : ViewModelBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private RunStateType _runState;
        private ResultStateType _resultState;
        /// <summary>
        /// Kept so the result description can be set without searching ProgressStages; it is
        /// replaced each time BuildProgressStages runs.
        /// </summary>
        private ProgressStageViewModel _finishedProgressStage;
        private ToolConfig _config;
        private IToolParameter _autotuneParameter;
        /// <summary>
        /// May be null, in which case UpdateControlWord writes neither the control word nor its
        /// enable.
        /// </summary>
        private IToolParameter _controlWordParameter;
        private IToolParameter _controlWordEnableParameter;
        /// <summary>
        /// Revertible parameters save their original value before being amended; each may be null
        /// and is then skipped.
        /// </summary>
        private RevertibleParameter _handOffAutoOperatingModeParameter;
        private RevertibleParameter _selectMotor2ParametersParameter;
        /// <summary>
        /// Raised after each real change of RunState or ResultState, after the result messages are
        /// updated but before the progress stages are.
        /// </summary>
        public event EventHandler StateChanged;


        /// <summary>
        /// Stages and the hidden message group exist before Initialise, so bindings have objects to
        /// bind to; _config stays null until Initialise.
        /// </summary>
        public ProgressViewModel()
        {
            ProgressTimer = new ProgressTimerViewModel();
            BuildProgressStages();
            PopulateIconMessageGroup();
        }

        public ProgressTimerViewModel ProgressTimer { get; private set; }

        public RunStateType RunState
        {
            get { return _runState; }
            set
            {
                if (_runState != value)
                {
                    // Runs with the old and new values before the field changes, so leaving
                    // InProgress stops the timer and entering it starts the timer.
                    ControlProgressTimer(_runState, value);
                    _runState = value;
                    RaisePropertyChanged((() => RunState));

                    // Messages depend on both states; for example, Finished with ResultState still
                    // None leaves every result message hidden.
                    ReportSuccessOrFailure();

                    RaiseStateChanged();
                    // Only sets IsVisible to true, so a stage that has been reached stays shown
                    // until BuildProgressStages replaces the collection.
                    UpdateProgressStages(value);
                }
            }
        }

        public ResultStateType ResultState
        {
            get { return _resultState; }
            set
            {
                if (_resultState != value)
                {
                    _resultState = value;
                    RaisePropertyChanged((() => ResultState));

                    ReportSuccessOrFailure();

                    RaiseStateChanged();
                    // Writes the result's display name into the Finished stage's description.
                    UpdateProgressStages(value);
                }
            }
        }

        public ProgressStageViewModelCollection ProgressStages { get; private set; }

        public IconMessageGroupViewModel<RunMessageType> IconMessageGroup { get; private set; }

        internal void Initialise(MainViewModel mainViewModel)
        {
            _config = mainViewModel.Config;

            _autotuneParameter = mainViewModel.ParameterFactory.CreateConfigParameter("AutoTune");
            // The drive family's configuration gives the control word parameters (elevator drives have none).
            _controlWordParameter = _config.ControlWordParameter(mainViewModel);
            _controlWordEnableParameter = _config.ControlWordEnableParameter(mainViewModel);
            _selectMotor2ParametersParameter =
                mainViewModel.ParameterFactory.CreateRevertibleParameter("SelectMotor2Parameters");
            _handOffAutoOperatingModeParameter =
                mainViewModel.ParameterFactory.CreateRevertibleParameter("HandOffAutoOperatingMode");

            // Trip flag changes only affect ResultState while the run is InProgress.
            mainViewModel.Sequencer.TrippedFlag.SequencerFlagValueChanged += OnTrippedFlag_SequencerFlagValueChanged;
        }

        internal void DeactivatePage()
        {
            // Moving from InProgress to None stops the timer, and writing None to the control word
            // also sets the enable to false.
            RunState = RunStateType.None;
            ResultState = ResultStateType.None;
            UpdateControlWord(ControlWord.None);
        }

        internal void PrepareAutotune()
        {
            Logger.Info("Preparing autotune");

            RunState = RunStateType.NotStarted;
            ResultState = ResultStateType.None;

            // New stages drop the visibility left from any earlier run; BuildProgressStages
            // reapplies the NotStarted and None states just set.
            BuildProgressStages();

            ProgressTimer.Reset();

            // The Disabled variant for the chosen direction is written now, and StartAutotune
            // later writes the matching Enabled one, for example DisabledReverse (200) and then
            // EnabledReverse (201). Because the value is not None, the enable parameter is already
            // set to true at this step.
            var controlWord = _config.RotateDirection == RotateDirectionType.Reverse
                ? ControlWord.DisabledReverse
                : ControlWord.DisabledForward;

            UpdateControlWord(controlWord);

            // The selected test's enum value is written as the integer value of AutoTune.
            int autoTuneTest = (int) _config.AutotuneTest;
            Logger.Debug("Setting parameter 'AutoTune' to {0}", autoTuneTest);
            _autotuneParameter.Value = autoTuneTest;

            if (_selectMotor2ParametersParameter != null)
            {
                // The Standard set writes 0 and any other set writes 1, after the original value
                // has been saved.
                _selectMotor2ParametersParameter.SaveOriginalValueAndAmendCurrentValue(
                    _config.MotorParameterSet == MotorParameterSetType.Standard ? 0 : 1);
            }

            DisableHandOffAutoOperatingMode();

            IconMessageGroup.IconMessages[RunMessageType.LikelyAndMaximumDuration].IsVisible = true;
        }

        internal void StartAutotune()
        {
            // A start is only accepted from NotStarted, so a second start, or a start before
            // PrepareAutotune, does nothing.
            if (RunState != RunStateType.NotStarted)
            {
                return;
            }

            var controlWord = _config.RotateDirection == RotateDirectionType.Reverse
                ? ControlWord.EnabledReverse
                : ControlWord.EnabledForward;

            UpdateControlWord(controlWord);

            // Set after the control word is written; entering InProgress starts the timer through
            // the setter.
            RunState = RunStateType.InProgress;
        }

        internal void FinishAutotune()
        {
            Logger.Info("Finishing autotune");

            // The control word is cleared before the state change, so the timer stops only after
            // the drive command is removed.
            UpdateControlWord(ControlWord.None);

            IconMessageGroup.IconMessages[RunMessageType.LikelyAndMaximumDuration].IsVisible = false;

            // ResultState is not set here; it must already be Success, Tripped or Timeout for any
            // result message to show.
            RunState = RunStateType.Finished;
        }

        private void PopulateIconMessageGroup()
        {
            var iconMessageGroupFactory = new IconMessageGroupFactory<RunMessageType>();
            IconMessageGroup = iconMessageGroupFactory.CreateIconMessageGroup();

            foreach (IconMessageViewModel<RunMessageType> iconMessageViewModel in IconMessageGroup.IconMessages)
            {
                // Every message starts hidden; the preparation, finishing and result steps later
                // show only the ones that apply.
                iconMessageViewModel.IsVisible = false;
            }
        }

        private void DisableHandOffAutoOperatingMode()
        {
            if (_handOffAutoOperatingModeParameter != null)
            {
                // Forces the operating mode to 0 and keeps the original value so it can be
                // reverted.
                _handOffAutoOperatingModeParameter.SaveOriginalValueAndAmendCurrentValue(0);
            }
        }

        /// <summary>
        /// Any value other than None sets control word enable to true, and None sets it to false.
        /// For example, EnabledForward writes the family's value (195 on a GT8) and enable true.
        /// </summary>
        private void UpdateControlWord(ControlWord controlWord)
        {
            if (_controlWordParameter == null)
            {
                return;
            }

            // This line needs _config; before Initialise _controlWordParameter is null, so the
            // early return above stops the call first.
            int controlWordValue = _config.ControlWordValue(controlWord);
            Logger.Debug("Updating control word to {0} ({1})", controlWordValue, controlWord);
            _controlWordParameter.Value = controlWordValue;

            UpdateControlWordEnable(controlWord != ControlWord.None);
        }

        private void UpdateControlWordEnable(bool enabled)
        {
            if (_controlWordEnableParameter != null)
            {
                Logger.Debug("Updating control word enable to {0}", enabled);
                _controlWordEnableParameter.Value = enabled;
            }
        }

        private void ReportSuccessOrFailure()
        {
            // The five result messages are cleared first so that only the current outcome's
            // messages remain; the duration message is left alone.
            IconMessageGroup.IconMessages[RunMessageType.TripFailure].IsVisible = false;
            IconMessageGroup.IconMessages[RunMessageType.TimeoutFailure].IsVisible = false;
            IconMessageGroup.IconMessages[RunMessageType.Success].IsVisible = false;
            IconMessageGroup.IconMessages[RunMessageType.ViewPreconditions].IsVisible = false;
            IconMessageGroup.IconMessages[RunMessageType.ViewResults].IsVisible = false;

            if (RunState == RunStateType.Finished)
            {
                // Tripped and Timeout each add ViewPreconditions but not ViewResults; None shows
                // nothing.
                switch (ResultState)
                {
                    case ResultStateType.Success:
                        IconMessageGroup.IconMessages[RunMessageType.Success].IsVisible = true;
                        IconMessageGroup.IconMessages[RunMessageType.ViewPreconditions].IsVisible = true;
                        IconMessageGroup.IconMessages[RunMessageType.ViewResults].IsVisible = true;
                        break;

                    case ResultStateType.Tripped:
                        IconMessageGroup.IconMessages[RunMessageType.TripFailure].IsVisible = true;
                        IconMessageGroup.IconMessages[RunMessageType.ViewPreconditions].IsVisible = true;
                        break;

                    case ResultStateType.Timeout:
                        IconMessageGroup.IconMessages[RunMessageType.TimeoutFailure].IsVisible = true;
                        IconMessageGroup.IconMessages[RunMessageType.ViewPreconditions].IsVisible = true;
                        break;
                }
            }
        }

        private void BuildProgressStages()
        {
            ProgressStages = new ProgressStageViewModelCollection();

            ProgressStages.Add(new ProgressStageViewModel(RunStateType.NotStarted));
            ProgressStages.Add(new ProgressStageViewModel(RunStateType.InProgress));

            _finishedProgressStage = new ProgressStageViewModel(RunStateType.Finished);
            ProgressStages.Add(_finishedProgressStage);
            // The collection is replaced rather than cleared, so a change is raised for bindings
            // to pick up the new one.
            RaisePropertyChanged(() => ProgressStages);

            // Reapplies the current states to the new stages; the two overloads set different
            // stage properties, so their order does not matter.
            UpdateProgressStages(ResultState);
            UpdateProgressStages(RunState);
        }

        private void UpdateProgressStages(ResultStateType resultsState)
        {
            _finishedProgressStage.Description =
                EnumTypeManager.GetEnumMemberDisplayName(resultsState);
        }

        private void UpdateProgressStages(RunStateType runState)
        {
            foreach (ProgressStageViewModel progressStageViewModel in ProgressStages)
            {
                // For NotStarted, InProgress or Finished exactly one stage is current; for None no
                // stage is.
                progressStageViewModel.IsCurrent = (progressStageViewModel.RunState == runState);

                if (progressStageViewModel.RunState == runState)
                {
                    progressStageViewModel.IsVisible = true;
                }
            }
        }

        private void ControlProgressTimer(RunStateType oldRunState, RunStateType newRunState)
        {
            // The two checks are independent: None to InProgress only starts the timer, and
            // InProgress to Finished only stops it.
            if (newRunState == RunStateType.InProgress)
            {
                ProgressTimer.StartTimer();
            }

            if (oldRunState == RunStateType.InProgress)
            {
                ProgressTimer.StopTimer();
            }
        }

        private void OnTrippedFlag_SequencerFlagValueChanged(object sender, SequencerFlagValueChangedEventArgs e)
        {
            // Only a flag that becomes true during InProgress counts; trips before the start or
            // after the finish are ignored, and a cleared flag never resets ResultState.
            if (e.NewFlagValue && RunState == RunStateType.InProgress)
            {
                ResultState = ResultStateType.Tripped;
            }
        }

        private void RaiseStateChanged()
        {
            // Copied to a local so that a handler removed between the check and the call cannot
            // lead to invoking null.
            EventHandler eventHandler = StateChanged;
            if (eventHandler != null)
            {
                eventHandler(this, new EventArgs());
            }
        }
    }
}
