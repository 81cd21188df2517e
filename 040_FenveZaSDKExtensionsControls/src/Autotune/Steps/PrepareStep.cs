/*
 * Decides whether autotune may start by watching a fixed set of preconditions and the drive's
 * HardwareEnable parameter, and reports the result as State. The constructor builds the conditions
 * once, and Initialize initialises them once. Activate resets State to NotRun and starts autotune
 * on the runner. It then checks the conditions, resetting the device and rechecking if any are
 * triggered, and subscribes to condition and parameter changes. After that, the change handlers
 * move State to Tripped, RunOk or UserCanceled. Deactivate drops the subscriptions that Activate
 * added.
 */
using FenveZa.Common.Utils.MVVM.Commands;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using FenveZa.Connect.Extensions;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.Autotune.Conditions;
using FenveZa.SDK.Extensions.Controls.Autotune.Conditions.Error;
using FenveZa.SDK.Extensions.Controls.Autotune.Enums;
using FenveZa.SDK.Extensions.Controls.Autotune.Runners;
using FenveZa.SDK.Extensions.Controls.Autotune.ViewModels;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Steps
{
    internal class PrepareStep : StepBase, IStep
    {
        private readonly IConnectViewHost3 _connectViewHost;
        private readonly AutotuneRunner _autotuneRunner;
        private readonly IParameter _hardwareEnableParameter;
        private readonly List<ICondition> _preconditions;
        private bool _initialised;
        private StepState _state = StepState.NotRun;

        public PrepareStep(IConnectViewHost3 connectViewHost, AutotuneRunner autotuneRunner)
        {
            _connectViewHost = connectViewHost;
            _autotuneRunner = autotuneRunner;
            // May be null when the device has no such monitored parameter. The value handler is
            // only subscribed when it is not null.
            _hardwareEnableParameter = connectViewHost.MonitoredParameters.Parameter("HardwareEnable");
            // ToList materialises the iterator once, so every later loop works on the same
            // condition instances. Enumerating CreatePreConditions again would build new,
            // uninitialised ones.
            _preconditions = CreatePreConditions().ToList();

            CancelCommand = new DelegateCommand(Cancel, () => true);
            ViewModel = new PrepareStepViewModel(this);
        }

        public override void Initialize()
        {
            // The guard makes repeat calls do nothing, so each condition is initialised against
            // the host only once.
            if (_initialised)
            {
                return;
            }
            base.Initialize();
            foreach (var condition in _preconditions)
            {
                condition.Initialise(_connectViewHost);
            }
            _initialised = true;
        }

        public ICommand CancelCommand { get; }

        public StepStatus Status => StepStatus.NotRunning;

        public StepState State
        {
            get { return _state; }
            private set { SetProperty(ref _state, value); }
        }

        public void Activate()
        {
            State = StepState.NotRun;
            _autotuneRunner.ActivateAutotune();

            foreach (var precondition in _preconditions)
            {
                precondition.Activate();
            }

            // If a condition is already triggered, the device is reset and each condition is
            // activated again so it reflects the state after the reset. State becomes Tripped only
            // if a condition is still triggered after that.
            if (_preconditions.Any(c => c.IsTriggered))
            {
                _connectViewHost.Device.Reset();

                foreach (var precondition in _preconditions)
                {
                    precondition.Activate();
                }

            if (_preconditions.Any(c => c.IsTriggered))
                {
                    State = StepState.Tripped;
                }
            }
            // Subscriptions are added on every Activate and removed by Deactivate, so the two
            // calls must alternate or the handlers stack up.
            foreach (var condition in _preconditions)
            {
                PropertyChangedEventManager.AddHandler(condition, Precondition_OnIsTriggeredChanged, "IsTriggered");
                condition.ManageEventHandlers(true);
                condition.Activate();
            }

            if (_hardwareEnableParameter != null)
            {
                PropertyChangedEventManager.AddHandler(_hardwareEnableParameter, OnHardwareEnableParameter_ParameterValueChanged, "Value");
            }

            // Example: with no HardwareEnable parameter and no trip, State becomes RunOk at once.
            // If the parameter reads zero, State stays NotRun until the value handler sees one.
            if (State != StepState.Tripped && (_hardwareEnableParameter == null || _hardwareEnableParameter.GetValue() == decimal.One))
            {
                State = StepState.RunOk;
            }
        }

        public void Deactivate()
        {
            if (_hardwareEnableParameter != null)
            {
                PropertyChangedEventManager.RemoveHandler(_hardwareEnableParameter, OnHardwareEnableParameter_ParameterValueChanged, "Value");
            }

            foreach (var condition in _preconditions)
            {
                condition.ManageEventHandlers(false);
                PropertyChangedEventManager.RemoveHandler(condition, Precondition_OnIsTriggeredChanged, "IsTriggered");
            }
        }

        public IStepViewModel ViewModel { get; }

        /// <summary>
        /// Used by CancelCommand and by a hardware-enable value of zero. It stops autotune on the
        /// runner before reporting UserCanceled.
        /// </summary>
        private void Cancel()
        {
            _autotuneRunner.DeactivateAutotune();
            State = StepState.UserCanceled;
        }

        private void OnHardwareEnableParameter_ParameterValueChanged(object sender, PropertyChangedEventArgs e)
        {
            // Values other than zero and one leave State unchanged.
            if (_hardwareEnableParameter.GetValue() == decimal.Zero)
            {
                Cancel();
            }
            else if (_hardwareEnableParameter.GetValue() == decimal.One)
            {
                State = StepState.RunOk;
            }
        }

        private void Precondition_OnIsTriggeredChanged(object sender, EventArgs e)
        {
            // This handler only ever moves State to Tripped. A condition clearing does not undo
            // it.
            if (_preconditions.Any(p => p.IsTriggered))
            {
                State = StepState.Tripped;
            }
        }

        /// <summary>
        /// This is a lazy iterator: each enumeration builds six new condition objects in this
        /// order.
        /// </summary>
        private IEnumerable<ICondition> CreatePreConditions()
        {
            yield return new TripErrorCondition();
            yield return new OnlineCondition();
            yield return new DriveHealthyCondition();
            yield return new VoltageCondition();
            yield return new ZeroSpeedCondition();
            yield return new MotorMapTwoActiveCondition();
        }
    }
}
