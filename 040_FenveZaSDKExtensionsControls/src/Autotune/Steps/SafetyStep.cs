/*
 * Runs the safety check that precedes an autotune. It builds a fixed set of error and information
 * conditions, initialises them once against the host, and listens to each condition's IsTriggered
 * changes while the step is active. Any triggered error condition blocks acceptance of the
 * disclaimer, while information conditions are only surfaced to the view. Accepting moves the step
 * to RunOk, and rejecting moves it to UserCanceled. Activate and Deactivate attach and detach the
 * condition handlers and run the configuration questions' setup and teardown hooks, so they are
 * meant to be called in pairs.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Connect.Extensions;
using FenveZa.SDK.Extensions.Controls.Autotune.Conditions;
using FenveZa.SDK.Extensions.Controls.Autotune.Conditions.Error;
using FenveZa.SDK.Extensions.Controls.Autotune.Conditions.Information;
using FenveZa.SDK.Extensions.Controls.Autotune.Configuration;
using FenveZa.SDK.Extensions.Controls.Autotune.Enums;
using FenveZa.SDK.Extensions.Controls.Autotune.ViewModels;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Steps
{
    public class SafetyStep : StepBase, IStep
    {
        private readonly IConnectViewHost3 _connectViewHost;
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Created before the condition lists because CreateInfoConditions yields this same
        /// instance.
        /// </summary>
        private readonly IInformationCondition _stoppableUserProgramCondition;
        private readonly IEnumerable<IErrorCondition> _errorPreconditions;
        private readonly IEnumerable<IInformationCondition> _informationConditions;
        private readonly IEnumerable<ICondition> _allConditions;
        private bool _initialised;
        private StepState _state = StepState.NotRun;

        public SafetyStep(IConnectViewHost3 connectViewHost, IConfiguration configuration)
        {
            _connectViewHost = connectViewHost;
            _configuration = configuration;
            _stoppableUserProgramCondition = new UserProgramsDetectedCondition();
            // ToList runs the iterator once, so each condition object is created a single time.
            // Without it, every enumeration would build new, uninitialised instances.
            _errorPreconditions = CreateErrorConditions(configuration).ToList();
            _informationConditions = CreateInfoConditions().ToList();
            // The concatenation is re-enumerated on each use but reads the two fixed lists. Error
            // conditions come first, so they are initialised and activated before the information
            // ones.
            _allConditions = _errorPreconditions.Cast<ICondition>().Concat(_informationConditions);
            AcceptDisclaimerCommand = new DelegateCommand(AcceptDisclaimerExecute, AcceptDisclaimerCanExecute);
            // Rejecting is allowed in every state.
            RejectConfigurationCommand = new DelegateCommand(RejectConfigurationExecute, () => true);

            // An empty property name subscribes to every configuration change, and each one
            // refreshes Disclaimer.
            PropertyChangedEventManager.AddHandler(configuration, ConfigurationOnPropertyChanged, "");

            ViewModel = new SafetyStepViewModel(this, configuration);
        }

        private void ConfigurationOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("Disclaimer");
        }

        public DelegateCommand AcceptDisclaimerCommand { get; }
        public bool AcceptDisclaimerCommandEnabled => AcceptDisclaimerCanExecute();

        public DelegateCommand RejectConfigurationCommand { get; }
        public bool HasTriggeredErrorPrecondition => _errorPreconditions.Any(c => c.IsTriggered);

        /// <summary>
        /// The triggered lists are copied with ToList, so a binding gets a snapshot taken at read
        /// time.
        /// </summary>
        public IEnumerable<IErrorCondition> TriggeredErrorPreconditions => _errorPreconditions.Where(p => p.IsTriggered).ToList();

        public bool HasTriggeredInformationPrecondition => _informationConditions.Any(c => c.IsTriggered);
        public IEnumerable<IInformationCondition> TriggeredInformationPreconditions => _informationConditions.Where(p => p.IsTriggered).ToList();

        public string Disclaimer => _configuration.Type.Disclaimer;

        /// <summary>
        /// Acceptance needs the step still at NotRun with no error condition triggered. After
        /// RunOk, UserCanceled or Tripped, it stays disabled until Activate resets the state.
        /// </summary>
        private bool AcceptDisclaimerCanExecute() => State == StepState.NotRun && !HasTriggeredErrorPrecondition;

        private void RejectConfigurationExecute()
        {
            State = StepState.UserCanceled;
        }

        private void AcceptDisclaimerExecute()
        {
            // Rechecked here because Execute can be invoked without a prior CanExecute query.
            if (AcceptDisclaimerCanExecute())
            {
                State = StepState.RunOk;
            }
        }

        private void ErrorPrecondition_OnIsTriggeredChanged(object sender, System.EventArgs e)
        {
            // A triggered TripErrorCondition moves the step straight to Tripped and skips the
            // refreshes below. Any other change refreshes the acceptance and error-list bindings.
            var tripStep = sender as TripErrorCondition;
            if (tripStep != null && tripStep.IsTriggered)
            {
                State = StepState.Tripped;
                return;
            }

            RaisePropertyChanged("AcceptDisclaimerCommandEnabled");
            RaisePropertyChanged("HasTriggeredErrorPrecondition");
            RaisePropertyChanged("TriggeredErrorPreconditions");
            AcceptDisclaimerCommand.RaiseCanExecuteChanged();
        }

        private void InfoPrecondition_OnIsTriggeredChanged(object sender, System.EventArgs e)
        {
            RaisePropertyChanged("HasTriggeredInformationPrecondition");
            RaisePropertyChanged("TriggeredInformationPreconditions");
        }

        /// <summary>
        /// Yields eight error conditions in a fixed order, which is also the order in which they
        /// are initialised, activated and listed when triggered. Only the first takes the
        /// configuration.
        /// </summary>
        private IEnumerable<IErrorCondition> CreateErrorConditions(IConfiguration configuration)
        {
            yield return (new ValidConfigurationCondition(configuration));
            yield return (new AutotuneParameterSettingCondition());
            yield return (new OnlineCondition());
            yield return (new ControlWordEnableCondition());
            yield return (new DriveActivityCondition());
            yield return (new VoltageCondition());
            yield return (new ZeroSpeedCondition());
            yield return (new MotorMapTwoActiveCondition());
        }

        private IEnumerable<IInformationCondition> CreateInfoConditions()
        {
            yield return _stoppableUserProgramCondition;
            yield return (new TripInfoCondition());
        }

        public override void Initialize()
        {
            // The guard keeps repeated calls from rerunning the base setup or initialising the
            // conditions twice.
            if (_initialised) return;
            base.Initialize();

            foreach (var c in _allConditions)
            {
                c.Initialise(_connectViewHost);
            }

            _initialised = true;
        }

        public StepStatus Status
        {
            get { return StepStatus.NotRunning; }
        }

        public StepState State
        {
            get { return _state; }
            private set
            {
                // The callback makes the accept command re-query CanExecute, which depends on
                // State.
                SetProperty(ref _state, value, nameof(State), () => { AcceptDisclaimerCommand.RaiseCanExecuteChanged(); });
            }
        }

        public void Activate()
        {
            // Reset first, so the acceptance check starts from NotRun before the conditions report
            // their current state.
            State = StepState.NotRun;

            foreach (var c in _allConditions)
            {
                if (c is IErrorCondition)
                {
                    // Handlers attach through the weak-event manager and are filtered to
                    // IsTriggered. A condition implementing both interfaces would receive both
                    // handlers.
                    PropertyChangedEventManager.AddHandler(c, ErrorPrecondition_OnIsTriggeredChanged,
                        nameof(ICondition.IsTriggered));
                }

                if (c is IInformationCondition)
                {
                    PropertyChangedEventManager.AddHandler(c, InfoPrecondition_OnIsTriggeredChanged,
                        nameof(ICondition.IsTriggered));
                }

                // Each condition's own event handlers are switched on before it is activated.
                c.ManageEventHandlers(true);
                c.Activate();
            }

            foreach (var i in _configuration.Questions)
            {
                // Each configuration question gets its setup hook on entry, matched by
                // OnAutotuneTeardown in Deactivate.
                i.OnAutotuneSetup();
            }

            // Raised after the conditions are activated, so the view reads the state they reported
            // on activation.
            RaisePropertyChanged("AcceptDisclaimerCommandEnabled");
            RaisePropertyChanged("HasTriggeredErrorPrecondition");
            RaisePropertyChanged("TriggeredErrorPreconditions");
        }

        public void Deactivate()
        {
            foreach (var c in _allConditions)
            {
                // Switches off each condition's own handlers and removes the handlers Activate
                // attached, by the same interface checks.
                c.ManageEventHandlers(false);
                if (c is IErrorCondition)
                {
                    PropertyChangedEventManager.RemoveHandler(c, ErrorPrecondition_OnIsTriggeredChanged,
                        nameof(ICondition.IsTriggered));
                }

                if (c is IInformationCondition)
                {
                    PropertyChangedEventManager.RemoveHandler(c, InfoPrecondition_OnIsTriggeredChanged,
                        nameof(ICondition.IsTriggered));
                }
            }

            foreach (var i in _configuration.Questions)
            {
                i.OnAutotuneTeardown();
            }
        }

        public IStepViewModel ViewModel { get; }
    }
}
