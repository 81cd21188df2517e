/*
 * Presents the autotune configuration questions and lets the user accept the configuration once it
 * is valid. A QuestionManager built from the host, configuration and settings provider supplies
 * the ordered questions, and its "Questions" change is relayed so the view re-reads them. Two
 * preconditions are initialised once, and while the step is active their IsTriggered changes
 * refresh the triggered-condition bindings. These preconditions do not gate acceptance. Acceptance
 * is allowed only while the configuration is valid and the state is NotRun, and each IsValid
 * change makes the accept command re-query that.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Connect.Extensions;
using FenveZa.SDK.Extensions.Controls.Autotune.Configuration;
using FenveZa.SDK.Extensions.Controls.Autotune.Configuration.Questions;
using FenveZa.SDK.Extensions.Controls.Autotune.Conditions;
using FenveZa.SDK.Extensions.Controls.Autotune.Conditions.Error;
using FenveZa.SDK.Extensions.Controls.Autotune.Enums;
using FenveZa.SDK.Extensions.Controls.Autotune.QuestionFlow;
using FenveZa.SDK.Extensions.Controls.Autotune.ViewModels;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Steps
{
    public class StartStep : StepBase, IStep
    {
        private readonly IConnectViewHost3 _connectViewHost;
        private readonly List<ICondition> _conditions;
        private readonly IQuestionManager _questionManager;
        private bool _initialised;
        private StepState _state;

        public StartStep(IConnectViewHost3 connectViewHost, IConfiguration configuration, ISettingsProvider settingsProvider)
        {
            _connectViewHost = connectViewHost;
            Configuration = configuration;
            _questionManager = new QuestionManager(connectViewHost, configuration, settingsProvider);
            // Materialised once, so the same condition instances are initialised, activated and
            // queried.
            _conditions = CreatePreConditions().ToList();

            // Filtered to "Questions", so only question changes re-raise Questions here.
            PropertyChangedEventManager.AddHandler(_questionManager, QuestionManagerOnPropertyChanged, "Questions");

            AcceptConfigurationCommand = new DelegateCommand(AcceptConfigurationExecute, AcceptConfigurationCommandCanExecute);
            // Set after the accept command exists because the setter's callback raises that
            // command's CanExecuteChanged. Moved earlier, the callback could reach a null command.
            State = StepState.NotRun;
            ViewModel = new StartStepViewModel(this);

            // An empty property name delivers every configuration change, and the handler keeps
            // only IsValid.
            PropertyChangedEventManager.AddHandler(configuration, ConfigurationOnPropertyChanged, "");
        }

        private void ConditionOnHasErrorChanged(object sender, System.EventArgs e)
        {
            RaisePropertyChanged("HasTriggeredCondition");
            RaisePropertyChanged("TriggeredConditions");
        }

        private void ConfigurationOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Configuration.IsValid))
            {
                // Validity gates the accept command, so its enabled state is refreshed here too.
                AcceptConfigurationCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged(nameof(AcceptConfigurationCommandCanExecute));
                RaisePropertyChanged(nameof(Configuration));
            }
        }

        private void AcceptConfigurationExecute()
        {
            // Rechecked because Execute can be called without a prior CanExecute query.
            if (AcceptConfigurationCommandCanExecute())
            {
                State = StepState.RunOk;
            }
        }

        private bool AcceptConfigurationCommandCanExecute()
        {
            // For example, a valid configuration in state RunOk still returns false, so acceptance
            // happens at most once per activation.
            return Configuration.IsValid && State == StepState.NotRun;
        }

        private void QuestionManagerOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(Questions));
        }

        public IConfiguration Configuration { get; }

        public IOrderedEnumerable<IQuestionModel> Questions
        {
            get { return _questionManager.Questions; }
        }

        public DelegateCommand AcceptConfigurationCommand { get; }

        /// <summary>
        /// Triggered conditions are exposed for display only, and acceptance does not read them.
        /// </summary>
        public bool HasTriggeredCondition => _conditions.Any(c => c.IsTriggered);
        public IEnumerable<ICondition> TriggeredConditions => _conditions.Where(p => p.IsTriggered).ToList();

        /// <summary>
        /// Creates its own AutotuneParameterSettingCondition instance, separate from the one
        /// SafetyStep builds.
        /// </summary>
        private IEnumerable<ICondition> CreatePreConditions()
        {
            yield return new AutotuneParameterSettingCondition();
            yield return new DriveModeCondition();
        }

        public override void Initialize()
        {
            // The guard keeps repeated calls from rerunning the base setup or initialising the
            // conditions twice.
            if (_initialised) return;
            base.Initialize();
            foreach (var c in _conditions)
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
                SetProperty(ref _state, value, nameof(State),
                    () => { AcceptConfigurationCommand.RaiseCanExecuteChanged(); });
            }
        }

        public void Activate()
        {
            // Reset first, so acceptance is possible again on every activation.
            State = StepState.NotRun;
            foreach (var c in _conditions)
            {
                // Attached through the weak-event manager and filtered to IsTriggered, then the
                // condition's own handlers are switched on before it is activated.
                PropertyChangedEventManager.AddHandler(c, ConditionOnHasErrorChanged, nameof(ICondition.IsTriggered));
                c.ManageEventHandlers(true);
                c.Activate();
            }
        }

        public void Deactivate()
        {
            foreach (var c in _conditions)
            {
                // Detaches the handler added in Activate and switches the condition's own handlers
                // off.
                PropertyChangedEventManager.RemoveHandler(c, ConditionOnHasErrorChanged, nameof(ICondition.IsTriggered));
                c.ManageEventHandlers(false);
            }
        }

        public IStepViewModel ViewModel { get; }
    }
}
