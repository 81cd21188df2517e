/*
 * Runs the autotune wizard for devices classified as Unidrive, excluding the uni40, Commander and
 * Commander40 classifications. Initialise creates a shared configuration, runner and parameter
 * snapshot and wires them into five steps: start, safety, prepare, tuning and end. An enumerator
 * over Steps marks one step as current and advances it. The process listens to only the current
 * step's State property, attaching when a step becomes current and detaching when it is
 * deactivated. RunOk moves forward, Tripped swaps in a single TrippedStep, and UserCanceled
 * returns to the first step.
 */
namespace FenveZa.SDK.Extensions.Controls.Autotune.Processes
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    using Connect.Extensions;

    using FenveZa.Devices;

    using GuidedSetup;

    using FenveZa.SDK.Extensions.Controls.Autotune.Configuration;
    using FenveZa.SDK.Extensions.Controls.Autotune.Enums;
    using FenveZa.SDK.Extensions.Controls.Autotune.Parameters;
    using FenveZa.SDK.Extensions.Controls.Autotune.Runners;
    using FenveZa.SDK.Extensions.Controls.Autotune.Steps;

    internal sealed class UnidriveProcess : BindableBase, IProcess
    {
        #region Fields

        private readonly IConnectViewHost3 _connectViewHost;

        private readonly ISettingsProvider _settingsProvider;

        private IConfiguration _configuration;

        private UnidriveRunner _unidriveRunner;

        private AutotuneParameterSnapshot _autotuneParameterSnapshot;

        private IEnumerator<IStep> _enumerator;

        private IEnumerable<IStep> _steps;

        #endregion Fields

        #region Constructors

        public UnidriveProcess(IConnectViewHost3 connectViewHost, ISettingsProvider settingsProvider)
        {
            this._connectViewHost = connectViewHost;
            this._settingsProvider = settingsProvider;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// The current step is derived by scanning the IsCurrent flags, which only SetNextStep
        /// sets, so it is null before the first build or once the enumerator has run past the last
        /// step.
        /// </summary>
        public IStep CurrentStep => this.Steps?.FirstOrDefault(s => s.IsCurrent);

        public IEnumerable<IStep> Steps
        {
            get { return this._steps; }

            private set
            {
                // The callback replaces the enumerator whenever a new list is stored, so advancing
                // always walks the list that is on display.
                this.SetProperty(ref this._steps, value, nameof(this.Steps), () => { this._enumerator = this.Steps.GetEnumerator(); });
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is applicable.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is applicable; otherwise, <c>false</c>.
        /// </value>
        public bool IsApplicable
        {
            get
            {
                var device = this._connectViewHost.Device;
                // The Unidrive classification alone is not enough; each of the three excluded
                // classifications makes the process inapplicable even when Unidrive also matches.
                return device.Classifier.IsOneOf(Products.Unidrive) &&
                       !device.Classifier.IsOneOf(Products.uni40) &&
                       !device.Classifier.IsOneOf(Products.Commander) &&
                       !device.Classifier.IsOneOf(Products.Commander40);
            }
        }

        #endregion Properties

        #region Methods

        public void Initialise()
        {
            this._configuration = new Configuration();
            this._unidriveRunner = new UnidriveRunner(this._connectViewHost, this._configuration);
            // Initialised before the snapshot and steps are built, because all of them receive
            // this runner instance.
            this._unidriveRunner.Initialize();

            this._autotuneParameterSnapshot = new AutotuneParameterSnapshot(this._connectViewHost, this._configuration, this._unidriveRunner);

            this.BuildSteps();
        }

        private void BuildSteps()
        {
            // The step objects are created once per build and reused when the flow loops back from
            // EndStep; only a recovery from TrippedStep builds new ones.
            this.Steps = new List<IStep>
                             {
                                 new StartStep(this._connectViewHost, this._configuration, this._settingsProvider),
                                 new SafetyStep(this._connectViewHost, this._configuration),
                                 new PrepareStep(this._connectViewHost, this._unidriveRunner),
                                 new TuningStep(this._connectViewHost, this._configuration, this._unidriveRunner),
                                 new EndStep(this._connectViewHost, this._autotuneParameterSnapshot)
                             };

            this.SetNextStep();
        }

        private void SetNextStep()
        {
            // A null step means the enumerator has passed the end of the list.
            var step = this._enumerator.MoveNext() ? this._enumerator.Current : null;

            // The old step is found through IsCurrent before the loop below resets it. Reordering
            // these steps would lose the reference to the outgoing step.
            // Deactivate early so it doesn't show in the diagnostics log after the UI has moved on
            this.DeactivateCurrentStep();

            if (step != null)
            {
                step.Initialize();
                // The State handler is attached only to the step that becomes current.
                PropertyChangedEventManager.AddHandler(step, this.StepStatePropertyChanged, nameof(IStep.State));
            }

            foreach (var s in this.Steps)
            {
                s.IsCurrent = s == step;
                // For the five-step list only EndStep is marked last, while in the tripped list
                // the single TrippedStep is both current and last.
                s.IsLast = s == this.Steps.Last();
            }

            this.RaisePropertyChanged(nameof(this.CurrentStep));

            // Delay this until the view is visible
            step?.Activate();
        }

        private void DeactivateCurrentStep()
        {
            var current = this.CurrentStep;
            if (current != null)
            {
                current.Deactivate();
                PropertyChangedEventManager.RemoveHandler(
                    current, this.StepStatePropertyChanged, nameof(IStep.State));
            }
        }

        private void SetStartStep()
        {
            // Rewinds the current list's enumerator, so the next MoveNext yields the first step
            // again. In the tripped list that first step is the TrippedStep.
            this._enumerator.Reset();
            this.SetNextStep();
        }

        private void StepStatePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The state is read from CurrentStep, not from the sender, so it assumes a current
            // step exists whenever a State change arrives.
            switch (this.CurrentStep.State)
            {
                case StepState.RunOk:
                    this.RunOkState();
                    break;
                case StepState.Tripped:
                    this.RunTrippedState();
                    break;
                case StepState.UserCanceled:
                    this.UserCanceledState();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
                // Unknown and NotRun leave the flow where it is.
                case StepState.Unknown:
                case StepState.NotRun:
                    break;
            }
        }

        private void RunOkState()
        {
            // If the previous step was tripped, go back to the Start step
            if (this.CurrentStep is TrippedStep)
            {
                // A fresh build creates a new list, a new enumerator and new step objects,
                // starting again at StartStep, while the configuration and runner made by
                // Initialise are kept.
                this.BuildSteps();
            }
            // If the previous step was the end step, go round again
            else if (this.CurrentStep is EndStep)
            {
                this.SetStartStep();
            }
            else
            {
                this.SetNextStep();
            }
        }

        private void RunTrippedState()
        {
            // After this swap the previous current step is gone from Steps, so SetNextStep cannot
            // deactivate it or detach its handler; that is done here before the swap.
            this.DeactivateCurrentStep();

            // Assigning Steps also replaces the enumerator, so SetStartStep below walks only this
            // one-step list.
            this.Steps = new List<IStep> { new TrippedStep(this._connectViewHost) };
            foreach (var step in this.Steps)
            {
                step.Initialize();
            }
            this.SetStartStep();
        }

        private void UserCanceledState()
        {
            this.SetStartStep();
        }

        #endregion Methods
    }
}
