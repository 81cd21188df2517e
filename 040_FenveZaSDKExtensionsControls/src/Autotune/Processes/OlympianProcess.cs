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

    /// <summary>
    /// Runs the Olympian steps in order, goes back to the start after cancel or the end step, and
    /// swaps in a single trip step when a step reports Tripped.
    /// </summary>
    internal class OlympianProcess : BindableBase, IProcess
    {
        #region Fields

        private readonly IConnectViewHost3 _connectViewHost;

        private readonly ISettingsProvider _settingsProvider;

        private IConfiguration _configuration;

        private OlympianRunner _olympianRunner;

        private AutotuneParameterSnapshot _autotuneParameterSnapshot;

        private IEnumerator<IStep> _enumerator;

        private IEnumerable<IStep> _steps;

        #endregion Fields

        #region Constructors

        public OlympianProcess(IConnectViewHost3 connectViewHost, ISettingsProvider settingsProvider)
        {
            this._connectViewHost = connectViewHost;
            this._settingsProvider = settingsProvider;
        }

        #endregion Constructors

        #region Properties

        public IStep CurrentStep => this.Steps?.FirstOrDefault(s => s.IsCurrent);

        public IEnumerable<IStep> Steps
        {
            get { return this._steps; }

            private set
            {
                // Every new step list gets a fresh enumerator, so SetNextStep always walks the
                // list that is currently assigned.
                this.SetProperty(ref this._steps, value, nameof(this.Steps), () => { this._enumerator = this.Steps.GetEnumerator(); });
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is applicable.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is applicable; otherwise, <c>false</c>.
        /// </value>
        public bool IsApplicable => this._connectViewHost.Device.Classifier.IsOneOf(Products.Olympian);

        #endregion Properties

        #region Methods

        public void Initialise()
        {
            this._configuration = new Configuration();
            this._olympianRunner = new OlympianRunner(this._connectViewHost, this._configuration);
            this._olympianRunner.Initialize();

            this._autotuneParameterSnapshot = new AutotuneParameterSnapshot(this._connectViewHost, this._configuration, this._olympianRunner);

            this.BuildSteps();
        }

        private void BuildSteps()
        {
            this.Steps = new List<IStep>
                             {
                                 new StartStep(this._connectViewHost, this._configuration, this._settingsProvider),
                                 new SafetyStep(this._connectViewHost, this._configuration),
                                 new PrepareStep(this._connectViewHost, this._olympianRunner),
                                 new TuningStep(this._connectViewHost, this._configuration, this._olympianRunner),
                                 new EndStep(this._connectViewHost, this._autotuneParameterSnapshot)
                             };

            this.SetNextStep();
        }

        private void SetNextStep()
        {
            // Past the end of the list, step is null, so no step becomes current and nothing is
            // activated.
            var step = this._enumerator.MoveNext() ? this._enumerator.Current : null;

            // CurrentStep is still the old step here because IsCurrent has not been moved yet;
            // moving the loop below above this call would skip the deactivation.
            // Deactivate early so it doesn't show in the diagnostics log after the UI has moved on
            this.DeactivateCurrentStep();

            if (step != null)
            {
                step.Initialize();
                PropertyChangedEventManager.AddHandler(step, this.StepStatePropertyChanged, nameof(IStep.State));
            }

            foreach (var s in this.Steps)
            {
                s.IsCurrent = s == step;
                // Last() walks the whole list on each pass, which stays cheap only because the
                // lists hold five steps or fewer.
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
            // Reset rewinds the enumerator, so the next MoveNext lands on the first step. This
            // works on List enumerators; an iterator-block sequence would throw here.
            this._enumerator.Reset();
            this.SetNextStep();
        }

        private void StepStatePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // This reads the state of the current step, not the sender. Unknown and NotRun are
            // ignored, and any other value throws.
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
                // Leaving the trip step needs a full rebuild, because Steps holds only the
                // TrippedStep at that point.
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
            // The step list is swapped before SetStartStep, so the old current step is no longer
            // in Steps; it is therefore deactivated and its State handler removed here first.
            this.DeactivateCurrentStep();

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
