namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
    using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
    using NLog;
    using ViewModels.Setup;

    /// <summary>
    /// Safe Stop Safety Function.
    /// </summary>
    public class FunctionSs0 : FunctionBase
    {
        // Parameter names.
        private const string SsActivate = "Ss2Activate";
        private const string StoActivate = "StoActivate";
        private const string AndActivate = "Sand10Activate";
        private const string AndOutput = "Sand10Out";
        private const string AndInputA = "Sand10InaInSource";
        private const string AndInputB = "Sand10InbInSource";
        private const string StoControlSelector = "StoCtrlSource";
        private const string StoForceToSafe = "StoFtsSource";
        private const string StoDiagnostics = "StoDiagnosticOut";
        private const string SReady = "StoReadyOut";
        private const string SsStopped = "Ss2DemandOut";

        /// <summary>
        /// Debug Information.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Gets the 'Control Selector' Parameter.
        /// </summary>
        public InputSelectorParameter ControlSelectorParameter { get; private set; }

        /// <summary>
        /// Gets the 'And 10 Input' Parameter.
        /// </summary>
        public InputSelectorParameter AndInputAParameter { get; private set; }

        /// <summary>
        /// Gets the 'Force To Safe' Parameter.
        /// </summary>
        public InputSelectorParameter ForceToSafeParameter { get; private set; }

        /// <summary>
        /// Gets or sets the 'Safe Torque Off' Parameter.
        /// </summary>
        private ISafetyParameter StoActivateParameter { get; set; }

        /// <summary>
        /// Gets or sets the 'Safe Stop' Parameter.
        /// </summary>
        private ISafetyParameter SsActivateParameter { get; set; }

        /// <summary>
        /// Gets or sets the 'And 10' Parameter.
        /// </summary>
        private ISafetyParameter AndActivateParameter { get; set; }

        /// <summary>
        /// Gets or sets the 'Drive Ready' Parameter.
        /// </summary>
        private ISafetyParameter ReadyParameter { get; set; }

        /// <summary>
        /// Gets or sets the 'Diagnostic Output' Parameter.
        /// </summary>
        private ISafetyParameter DiagnosticOutputParameter { get; set; }

        /// <summary>
        /// Gets or sets the 'And 10 Output' Parameter.
        /// </summary>
        private OutputSelectorParameter AndOutputParameter { get; set; }

        /// <summary>
        /// Gets or sets the 'Stopped' Parameter.
        /// </summary>
        private OutputSelectorParameter StoppedParameter { get; set; }

        /// <summary>
        /// Gets or sets the 'AndInput B' Parameter.
        /// </summary>
        private InputSelectorParameter AndInputBParameter { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionSs0"/> class.
        /// </summary>
        /// <param name="functionTemplate">The function Template.</param>
        /// <param name="functionNumber">The Function Number.</param>
        public FunctionSs0(ViewModels.Setup.FunctionTemplate functionTemplate, int functionNumber)
            : base(functionTemplate, functionNumber)
        {
        }

        /// <summary>
        /// Method to Initialise the function.
        /// </summary>
        /// <remarks>The function has to be initialised in which ever configuration it was found.</remarks>
        /// <param name="mainViewModel">The main view model.</param>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            base.Initialise(mainViewModel);
            this.StoActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(StoActivate, this, true);
            this.SsActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SsActivate, this, true);
            this.AndActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(AndActivate, this, true);
            this.ForceToSafeParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(StoForceToSafe, this, true);
            this.ControlSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(StoControlSelector, this, true);
            this.ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SReady, this, true);
            this.DiagnosticOutputParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(StoDiagnostics, this, true);

            this.AndInputAParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(AndInputA, this, true);
            this.AndInputBParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(AndInputB, this, true);
            this.AndOutputParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(AndOutput, this, true);

            this.StoppedParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SsStopped, this, true);

            // The parameters are created even when the function is off, so the properties are
            // never null after Initialise. Wiring only happens if the stored state is enabled.
            if (this.IsEnabled)
            {
                this.Activate(mainViewModel);
            }
        }

        /// <summary>
        /// Method to activate the function.
        /// </summary>
        /// <param name="mainViewModel">The main view model.</param>
        internal override void Activate(SetupMainViewModel mainViewModel)
        {
            this.SsActivateParameter.ParameterValueChanged += this.SsActivateParameter_ParameterValueChanged;

            // While AND input A stands in for the control selector, it is shown under the
            // selector's caption and tooltip. Release clears these again.
            this.AndInputAParameter.OverrideCaption = this.ControlSelectorParameter.Caption;
            this.AndInputAParameter.OverrideToolTip = this.ControlSelectorParameter.ToolTip;

            // Rebuilds the links in whichever configuration was found. Unlike the change handler,
            // it copies no source value, so the stored values are used as they are.
            if (this.IsSs1Enabled)
            {
                // Update the connections
                this.ControlSelectorParameter.Value = this.AndOutputParameter.Address;
                this.ControlSelectorParameter.InternalConnection = this.AndOutputParameter;
                this.AndOutputParameter.InternalConnection = this.ControlSelectorParameter;

                this.AndInputBParameter.Value = this.StoppedParameter.Address;
                this.AndInputBParameter.InternalConnection = this.StoppedParameter;
                this.StoppedParameter.InternalConnection = this.AndInputBParameter;
            }

            this.StoActivateParameter.Context = this;
            this.AndActivateParameter.Context = this;
            this.ControlSelectorParameter.Context = this;

            // Called after the links and contexts are set up, so they are already in place during
            // base activation.
            base.Activate(mainViewModel);
        }

        /// <summary>
        /// Method to release the function.
        /// </summary>
        internal override void Release()
        {
            // Captured before base.Release, so the cleanup below follows the wiring the function
            // was active with, whatever the release changes.
            bool enabled = this.IsSs1Enabled;
            base.Release();

            if (enabled)
            {
                // Default the parameters rememebring that all references to the function will be removed.
                this.AndInputAParameter.DefaultValue();
                this.AndInputBParameter.DefaultValue();
                // Input B, the AND output, the control selector and the stopped output carry
                // internal links. Input A is defaulted but never linked.
                this.AndInputBParameter.InternalConnection = null;
                this.AndOutputParameter.InternalConnection = null;
                this.ControlSelectorParameter.InternalConnection = null;
                this.StoppedParameter.InternalConnection = null;
            }

            this.SsActivateParameter.ParameterValueChanged -= this.SsActivateParameter_ParameterValueChanged;

            this.AndInputAParameter.OverrideCaption = string.Empty;
            this.AndInputAParameter.OverrideToolTip = string.Empty;
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        public override void Dispose()
        {
            // Removing a handler that is not attached does nothing, so unsubscribing again after
            // Release is harmless.
            this.SsActivateParameter.ParameterValueChanged -= this.SsActivateParameter_ParameterValueChanged;

            base.Dispose();
        }
        #region Function Overrides

        /// <summary>
        /// Determines whether this instance is enabled.
        /// </summary>
        /// <value><see langword="true"/> if this instance is enabled; otherwise, <see langword="false"/>.</value>
        protected override bool IsEnabled
        {
            get
            {
                bool enabled = false;
                if (this.StoActivateParameter != null && this.SsActivateParameter != null && this.AndActivateParameter != null)
                {
                    if (this.StoActivateParameter.Value.AsBool)
                    {
                        // The stop flag and the AND activate flag must agree. For example, stop on
                        // with the AND block off is an inconsistent state and counts as not
                        // enabled.
                        if (this.SsActivateParameter.Value.AsBool == this.AndActivateParameter.Value.AsBool)
                        {
                            enabled = true;
                        }
                    }
                }
                else if (this.StoActivateParameter != null && this.SsActivateParameter == null)
                {
                    if (this.StoActivateParameter.Value.AsBool)
                    {
                        enabled = true;
                    }
                }

                return enabled;
            }
        }

        /// <summary>
        /// Gets the activate parameters.
        /// </summary>
        /// <value>The activate parameters.</value>
        protected override ISafetyParameter[] ActivateParameters
        {
            get
            {
                if (this.IsSs1Enabled)
                {
                    // With the stop routing on, the AND activate flag is reported as the activate
                    // parameter, and the torque-off flag moves to the miscellaneous list.
                    return new ISafetyParameter[] { this.AndActivateParameter };
                }

                return new ISafetyParameter[] { this.StoActivateParameter };
            }
        }

        /// <summary>
        /// Gets the activate parameters.
        /// </summary>
        /// <value>The activate parameters instance codes.</value>
        protected override ISafetyParameter[] ActivateParametersInstanceCodes
        {
            get
            {
                if (this.IsSs1Enabled)
                {
                    return new ISafetyParameter[] { this.AndActivateParameter };
                }

                // Returns null rather than an empty array when the stop routing is off, so callers
                // must handle null.
                return null;
            }
        }

        /// <summary>
        /// Gets the attribute parameters.
        /// </summary>
        /// <value>The attribute parameters.</value>
        protected override ISafetyParameter[] AttributeParameters
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the Miscellaneous parameters..
        /// </summary>
        /// <value>The Miscellaneous parameters.</value>
        protected override ISafetyParameter[] MiscellaneousParameters
        {
            get
            {
                if (this.IsSs1Enabled)
                {
                    return new ISafetyParameter[]
                    {
                        this.ControlSelectorParameter,
                        this.StoActivateParameter,
                        this.AndInputBParameter,
                        this.AndOutputParameter,
                        this.DiagnosticOutputParameter,
                        this.ReadyParameter
                    };
                }

                return new ISafetyParameter[]
                {
                    this.DiagnosticOutputParameter,
                    this.ReadyParameter
                };
            }
        }

        /// <summary>
        /// Gets <see cref=" InputSelectorParameter"/>s.
        /// </summary>
        /// <value><see cref="InputSelectorParameter" />s.</value>
        public override InputSelectorParameter[] InputSelectorParameters
        {
            get
            {
                if (this.IsSs1Enabled)
                {
                    // The control selector is fixed to the AND output, so AND input A is the input
                    // the user selects.
                    return new[]
                    {
                        this.AndInputAParameter,
                        this.ForceToSafeParameter
                    };
                }

                return new[]
                {
                    this.ControlSelectorParameter,
                    this.ForceToSafeParameter
                };
            }
        }

        /// <summary>
        /// Gets the input selector parameter predecessors.
        /// </summary>
        /// <value>The input selector parameter predecessors.</value>
        protected override InputSelectorParameter[] InputSelectorParametersPredecessors
        {
            get
            {
                if (this.IsSs1Enabled)
                {
                    // Input B also counts as a predecessor, since it is fed from the stop output.
                    return new[]
                    {
                        this.AndInputAParameter,
                        this.AndInputBParameter,
                        this.ForceToSafeParameter
                    };
                }

                return new[]
                {
                    this.ControlSelectorParameter,
                    this.ForceToSafeParameter
                };
            }
        }

        /// <summary>
        /// Gets <see cref="OutputSelectorParameter"/>s. Defaults to <see langword="null"/>.
        /// </summary>
        /// <value><see cref="OutputSelectorParameter"/>s.</value>
        public override OutputSelectorParameter[] OutputSelectorParameters
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the diagnostics parameters.
        /// </summary>
        /// <value>The diagnostics parameters.</value>
        protected override ISafetyParameter[] DiagnosticsParameters
        {
            get
            {
                if (this.IsSs1Enabled)
                {
                    // The whole AND chain is listed so its inputs and output appear alongside the
                    // control and force-to-safe selectors.
                    return new ISafetyParameter[]
                    {
                        this.AndInputAParameter,
                        this.AndInputBParameter,
                        this.AndOutputParameter,
                        this.ControlSelectorParameter,
                        this.ForceToSafeParameter,
                        this.DiagnosticOutputParameter
                    };
                }

                return new ISafetyParameter[]
                {
                    this.ControlSelectorParameter,
                    this.ForceToSafeParameter,
                    this.DiagnosticOutputParameter
                };
            }
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Gets a value indicating whether this instance is SS 1 enabled.
        /// </summary>
        /// <value><see langword="true" /> if this instance is SS 1 enabled; otherwise, <see langword="false" />.</value>
        public bool IsSs1Enabled
        {
            get
            {
                bool enabled = false;
                // False while the parameters are still unset, that is before Initialise.
                if (this.StoActivateParameter != null && this.SsActivateParameter != null)
                {
                    // With the torque-off function internally connected, both flags must be set.
                    // Otherwise the stop flag alone switches the AND routing on.
                    if (this.IsInternallyConnectedSto)
                    {
                        if (this.StoActivateParameter.Value.AsBool)
                        {
                            if (this.SsActivateParameter.Value.AsBool)
                            {
                                enabled = true;
                            }
                        }
                    }
                    else
                    {
                        if (this.SsActivateParameter.Value.AsBool)
                        {
                            enabled = true;
                        }
                    }
                }

                return enabled;
            }
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Handles the ParameterValueChanged event of the SsActivateParameter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ParameterValueChangedEventArgs"/> instance containing the event data.</param>
        private void SsActivateParameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // Changes before initialisation are ignored, so values applied while loading do not
            // rewire anything. Activate restores the routing for that case.
            if (!this.IsInitialised)
            {
                return;
            }

            if (this.IsSs1Enabled)
            {
                // Reconnect the parameters to Sand10.
                this.AndInputAParameter.Value = this.ControlSelectorParameter.Value;
                // AND input A takes over from the control selector as the user-facing input,
                // because the selector is about to be tied to the AND output.
                this.RemoveInput(this.ControlSelectorParameter);
                this.AddInput(this.AndInputAParameter);

                this.AndInputBParameter.Value = this.StoppedParameter.Address;
                this.AndInputBParameter.InternalConnection = this.StoppedParameter;
                this.StoppedParameter.InternalConnection = this.AndInputBParameter;

                this.ControlSelectorParameter.Value = this.AndOutputParameter.Address;
                this.ControlSelectorParameter.InternalConnection = this.AndOutputParameter;
                this.AndOutputParameter.InternalConnection = this.ControlSelectorParameter;

                // The AND flag is kept equal to the stop flag, which is the condition IsEnabled
                // checks.
                this.AndActivateParameter.Value = 1;
            }
            else
            {
                // Disconnect parameters from Sand10.
                this.ControlSelectorParameter.Value = this.AndInputAParameter.Value;
                // The control selector goes back to a plain input with no link to the AND output.
                this.ControlSelectorParameter.InternalConnection = null;
                this.AndOutputParameter.InternalConnection = null;
                this.RemoveInput(this.AndInputAParameter);
                this.AddInput(this.ControlSelectorParameter);

                this.AndInputAParameter.DefaultValue();

                this.AndInputBParameter.DefaultValue();
                this.AndInputBParameter.InternalConnection = null;

                this.StoppedParameter.InternalConnection = null;
                this.AndActivateParameter.Value = 0;
            }
        }
        #endregion
    }
}
