/*
 * Drives the run page through a chain of RunPageState objects. The page owns the current state and
 * forwards every drive event to it, and each state decides what happens and may move on through
 * ChangeState. A change of the hardware enable becomes an EnableDrive or DisableDrive call. The
 * AutoTune parameter, a trip reported by the progress, or the timer reaching the time-out becomes
 * EndTest. Initialise must run before ActivatePage, and each ActivatePage must be matched by
 * DeactivatePage; otherwise a second activation attaches every handler twice.
 */
using System;
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Config;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Main.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Pages.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.Options;
using FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.States;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Enums;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events;
using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.ViewModels
{
    /// <summary>
    /// The wizard's third page: runs the chosen test. On arrival the progress writes the test and the disabled
    /// control word; the user disables the drive's hardware enable if it is on, then enables it (or starts) to
    /// run the test. The test ends when the drive clears its AutoTune parameter (chosen: the drive's way of
    /// saying it has finished), and fails on a trip or after the configuration's time-out.
    /// </summary>
    internal class RunPageViewModel : ToolPageViewModel
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private MainViewModel _mainViewModel;
        private ToolConfig _config;
        private IToolParameter _hardwareEnableParameter;
        private IToolParameter _autotuneParameter;
        private RunPageState _state;

        public RunPageViewModel()
        {
            Progress = new ProgressViewModel();
            // The command can run only while the current state is an EnableToStartState, and then
            // acts exactly as the enable parameter turning on.
            StartCommand = new DelegateCommand(() => State.EnableDrive(this), () => State is EnableToStartState);
        }

        public ProgressViewModel Progress { get; private set; }

        /// <summary>
        /// Starts the test as the drive's hardware enable would.
        /// </summary>
        public ICommand StartCommand { get; private set; }

        public RunPageState State
        {
            get { return _state; }
            private set
            {
                _state = value;
                RaisePropertyChanged(() => State);
                // HardwareEnableState and Instruction are both derived from the state, so bindings
                // to them are refreshed together with it.
                RaisePropertyChanged(() => HardwareEnableState);
                RaisePropertyChanged(() => Instruction);
            }
        }

        public HardwareEnableState HardwareEnableState
        {
            // Without a state, that is before activation or after deactivation, the page reports
            // Disabled.
            get { return _state == null ? HardwareEnableState.Disabled : _state.HardwareEnableState; }
        }

        /// <summary>
        /// What the user has to do with the drive's enable now.
        /// </summary>
        public string Instruction
        {
            get { return EnumTypeManager.GetEnumMemberDisplayName(HardwareEnableState); }
        }

        internal bool IsHardwareEnabled
        {
            // False when the configuration gives no hardware enable parameter.
            get { return _hardwareEnableParameter != null && _hardwareEnableParameter.Value.AsBool; }
        }

        internal override bool CanGoForward
        {
            get { return Progress.RunState == RunStateType.Finished && Progress.ResultState == ResultStateType.Success; }
        }

        internal override void Initialise(MainViewModel mainViewModel)
        {
            _mainViewModel = mainViewModel;
            _config = mainViewModel.Config;
            Progress.Initialise(mainViewModel);
            _autotuneParameter = mainViewModel.ParameterFactory.CreateConfigParameter("AutoTune");
            _hardwareEnableParameter = _config.HardwareEnableParameter(mainViewModel);
        }

        public override void ActivatePage()
        {
            // The tunable values are saved first, before the progress prepares the run, and the
            // handlers are attached only afterwards. The first state is entered last, once every
            // handler is in place.
            _mainViewModel.TunableParameters.SaveOriginalTunableValues();
            Progress.PrepareAutotune();
            Progress.StateChanged += OnProgress_StateChanged;
            Progress.ProgressTimer.Tick += OnProgressTimer_Tick;
            if (_hardwareEnableParameter != null)
            {
                _hardwareEnableParameter.ParameterValueChanged += OnHardwareEnableParameter_ParameterValueChanged;
            }

            if (_autotuneParameter != null)
            {
                _autotuneParameter.ParameterValueChanged += OnAutotuneParameter_ParameterValueChanged;
            }

            ChangeState(new DisablePriorToStartState());
        }

        public override void DeactivatePage()
        {
            Progress.StateChanged -= OnProgress_StateChanged;
            Progress.ProgressTimer.Tick -= OnProgressTimer_Tick;
            if (_hardwareEnableParameter != null)
            {
                _hardwareEnableParameter.ParameterValueChanged -= OnHardwareEnableParameter_ParameterValueChanged;
            }

            if (_autotuneParameter != null)
            {
                _autotuneParameter.ParameterValueChanged -= OnAutotuneParameter_ParameterValueChanged;
            }

            Progress.DeactivatePage();
            // Clearing the state makes any late event that still reaches a handler do nothing, and
            // resets HardwareEnableState to Disabled.
            State = null;
        }

        internal void ChangeState(RunPageState state)
        {
            Logger.Debug("Run page state {0}", state.GetType().Name);
            // The state is stored before Enter runs, so a state may call ChangeState from its own
            // Enter. The inner change then wins and is the one left current.
            State = state;
            state.Enter(this);
        }

        private void OnHardwareEnableParameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            if (e.NewValue.AsBool)
            {
                State?.EnableDrive(this);
            }
            else
            {
                State?.DisableDrive(this);
            }
        }

        private void OnAutotuneParameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // Only a drop to zero while the test is in progress ends it; a zero seen before the
            // test starts is ignored.
            if (Progress.RunState == RunStateType.InProgress && e.NewValue.AsInt == 0)
            {
                State?.EndTest(this);
            }
        }

        private void OnProgress_StateChanged(object sender, EventArgs e)
        {
            if (Progress.RunState == RunStateType.InProgress && Progress.ResultState == ResultStateType.Tripped)
            {
                State?.EndTest(this);
            }

            // CanGoForward is computed from the progress, so it is announced again on every
            // progress change.
            RaisePropertyChanged(() => CanGoForward);
        }

        private void OnProgressTimer_Tick(object sender, EventArgs e)
        {
            // ElapsedTime holds whole seconds. With a time-out of 60, the tick at 59 s passes and
            // the tick at 60 s ends the test.
            if (Progress.RunState == RunStateType.InProgress && Progress.ProgressTimer.ElapsedTime.TotalSeconds >= _config.TimeoutSeconds)
            {
                Logger.Info("The autotune did not end within {0} s", _config.TimeoutSeconds);
                // The result is set to Timeout before EndTest, so it is already in place when the
                // state ends the test.
                Progress.ResultState = ResultStateType.Timeout;
                State?.EndTest(this);
            }
        }
    }
}
