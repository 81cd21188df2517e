/*
 * Configures one numbered instance of a setup safety function that has two input selectors, a
 * reset source and one output. Initialise builds every parameter name from the Sneqv prefix, this
 * function's Number and a suffix, so each instance gets its own ten parameters; the override
 * properties then sort them into the lists the base class declares. Activate marks the auto-reset
 * parameter as boolean and subscribes to value changes of the reset source and auto-reset
 * parameters, and Release and Dispose detach those handlers. These changes re-run
 * ValidateActiveFunctions. AttributeValidation warns on two combinations of the reset-source value
 * with auto reset or with the system reset selector.
 */
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using NLog;
using System;
using System.Linq.Expressions;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    /// <summary>
    /// This class extends the <see cref="FunctionBase"/> and represents the Sneqv Setup safety function.
    /// </summary>
    public class FunctionSneqv : FunctionBase
    {
        #region Local Variables
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #region Parameter Name Constants
        /// <summary>
        /// SEqv is the shared prefix. The other constants are per-parameter suffixes that
        /// NameBuilder combines with the function number.
        /// </summary>
        private const string SEqv = "Sneqv";
        private const string SInputA = "ChaInSource";
        private const string SInputB = "ChbInSource";
        private const string SOutput = "Out";
        private const string SReset = "ResetInSource";
        private const string SDiscrepancyMonitoringTime = "DiscrepancyMonitoringTime";
        private const string SAutoReset = "AutoReset";
        private const string SActivate = "Activate";
        private const string SError = "ErrorOut";
        private const string SDiagnostics = "DiagnosticOut";
        private const string SReady = "ReadyOut";
        #endregion

        #endregion

        #region Properties
        /// <summary>
        /// Assigned only in Initialise. Activate, Release, Dispose, IsAutoReset and
        /// AttributeValidation dereference these properties, so all of them require Initialise to
        /// have run first.
        /// </summary>
        public ISafetyParameter ActivateParameter { get; private set; }
        public InputSelectorParameter InputSelectorAParameter { get; private set; }
        public InputSelectorParameter InputSelectorBParameter { get; private set; }
        public InputSelectorParameter ResetSourceParameter { get; private set; }
        public OutputSelectorParameter OutputParameter { get; private set; }
        public ISafetyParameter AutoResetParameter { get; private set; }
        public ISafetyParameter DiscrepancyMonitoringTimeParameter { get; private set; }
        public ISafetyParameter ErrorParameter { get; private set; }
        public ISafetyParameter DiagnosticsParameter { get; private set; }
        public ISafetyParameter ReadyParameter { get; private set; }
        #endregion

        #region Constructor

        /// <summary>
        /// The constructor only forwards to the base; the parameters are created later, in
        /// Initialise.
        /// </summary>
        public FunctionSneqv(FunctionTemplate functionTemplate, int functionNumber) : base(functionTemplate, functionNumber) { }
        #endregion

        #region Methods
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            base.Initialise(mainViewModel);

            // Generate parameters
            InputSelectorAParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(SEqv, Number, SInputA), this, true);
            InputSelectorBParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(SEqv, Number, SInputB), this, true);
            ResetSourceParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(SEqv, Number, SReset), this, true);
            OutputParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(SEqv, Number, SOutput), this, true);
            AutoResetParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(SEqv, Number, SAutoReset), this, true);
            DiscrepancyMonitoringTimeParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(SEqv, Number, SDiscrepancyMonitoringTime), this, true);
            ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(SEqv, Number, SActivate), this, true);
            ErrorParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(SEqv, Number, SError), this, true);
            // The diagnostics output is the only parameter made by GenerateDiagnosticParameter;
            // the others come from the input selector, output selector or generic safety factory
            // methods.
            DiagnosticsParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(NameBuilder(SEqv, Number, SDiagnostics), this, true);
            ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(SEqv, Number, SReady), this, true);

            if (IsEnabled)
            {
                // If enabled at startup do activation as we will not
                // get a change event (change from null->false doesn't happen).
                Activate(mainViewModel);
            }
        }

        internal override void Activate(SetupMainViewModel mainViewModel)
        {
            // The boolean-mnemonics flag is set again on every activation, before the handlers are
            // attached; IsAutoReset reads this same parameter's Value.AsBool.
            AutoResetParameter.HasBooleanMnemonics = true;
            ResetSourceParameter.ParameterValueChanged += OnResetSourceParameterValueChanged;
            AutoResetParameter.ParameterValueChanged += OnAutoResetParameterValueChanged;

            base.Activate(mainViewModel);
        }

        internal override void Release()
        {
            // Both handlers added in Activate are removed here and again in Dispose, so they are
            // detached whichever of the two runs.
            ResetSourceParameter.ParameterValueChanged -= OnResetSourceParameterValueChanged;
            AutoResetParameter.ParameterValueChanged -= OnAutoResetParameterValueChanged;
            base.Release();
        }

        public override void Dispose()
        {
            ResetSourceParameter.ParameterValueChanged -= OnResetSourceParameterValueChanged;
            AutoResetParameter.ParameterValueChanged -= OnAutoResetParameterValueChanged;
            base.Dispose();
        }

        /// <summary>
        /// A reset-source change re-runs validation because AttributeValidation branches on this
        /// value.
        /// </summary>
        private void OnResetSourceParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            ValidateActiveFunctions();
        }

        private void OnAutoResetParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // IsAutoReset is computed and has no setter, so its change notification has to be
            // raised by hand when the underlying parameter changes. Validation follows because
            // AttributeValidation reads IsAutoReset.
            RaisePropertyChanged(() => IsAutoReset);
            ValidateActiveFunctions();
        }

        #endregion

        #region Overrides
        /// <summary>
        /// Gets a collection of parameters to be displayed on the Activate expander.
        /// </summary>
        protected override ISafetyParameter[] ActivateParameters
        {
            get
            {
                // Each list getter builds and returns a new array on every read.
                return new[]
                {
                    ActivateParameter,
                };
            }
        }

        /// <summary>
        /// Gets all <see cref="InputSelectorParameter"/>s for this <see cref="FunctionBase"/>.
        /// </summary>
        public override InputSelectorParameter[] InputSelectorParameters
        {
            get
            {
                // The reset source is counted as an input selector alongside the two channel
                // inputs, not as an attribute.
                return new[]
                {
                    InputSelectorAParameter,
                    InputSelectorBParameter,
                    ResetSourceParameter
                };
            }
        }

        /// <summary>
        /// Gets all <see cref="OutputSelectorParameter"/>s for this <see cref="FunctionBase"/>.
        /// </summary>
        public override OutputSelectorParameter[] OutputSelectorParameters
        {
            get
            {
                return new[]
                {
                    OutputParameter,
                };
            }
        }

        /// <summary>
        /// Gets a collection of parameters to be displayed on the Attribute expander.
        /// </summary>
        protected override ISafetyParameter[] AttributeParameters
        {
            get
            {
                return new[]
                {
                    AutoResetParameter,
                    DiscrepancyMonitoringTimeParameter,
                };
            }
        }

        /// <summary>
        /// Gets a collection of parameters to be displayed on the Miscellaneous expander.
        /// </summary>
        protected override ISafetyParameter[] MiscellaneousParameters
        {
            get
            {
                return new[]
                {
                    ErrorParameter,
                    DiagnosticsParameter,
                    ReadyParameter,
                };
            }
        }

        /// <summary>
        /// Gets a collection of all parameters to be displayed in the generate configuration file
        /// </summary>
        protected override ISafetyParameter[] DiagnosticsParameters
        {
            get
            {
                // Leaves out the reset source, activate and ready parameters, which appear in
                // other lists.
                return new[]
                {
                    InputSelectorAParameter,
                    InputSelectorBParameter,
                    OutputParameter,
                    AutoResetParameter,
                    DiscrepancyMonitoringTimeParameter,
                    ErrorParameter,
                    DiagnosticsParameter,
                };
            }
        }

        /// <summary>
        /// Gets all parameters that are dependant upon the value of <see cref="FunctionBase.IsResetOnStartup"/> and <see cref="AutoResetParameter"/>.
        /// </summary>
        protected override ISafetyParameter[] ResetOnStartupOrAutoParameters
        {
            get
            {
                // The auto-reset parameter is the only entry in this function's list.
                return new[]
                {
                    AutoResetParameter
                };
            }
        }

        /// <summary>
        /// Gets if the function is auto reset enabled or not.
        /// </summary>
        public bool IsAutoReset { get { return AutoResetParameter.Value.AsBool; } }

        /// <summary>
        /// Checks for warning conditions in the parameters of the function.
        /// </summary>
        /// <returns>True if this <see cref="FunctionSneqv"/> is configured to be valid; else false.</returns>
        protected override bool AttributeValidation()
        {
            // The result starts as valid, and each branch that adds a warning also sets it to
            // false. At most one warning is added, because the two branches exclude each other.
            var output = true;
            // Example: a reset source of 0.001m with auto reset off adds one warning and returns
            // false; with auto reset on, it returns true and adds no warning.
            if (ResetSourceParameter.Value == 0.001m)
            {
                if (!IsAutoReset)
                {
                    AddWarning(string.Format(SR.ResetWarning_ResetDisabledAutoResetOff));
                    output = false;
                }
            }
            else if (ResetSourceParameter.Value == 0.002m
                     && _mainViewModel != null
                     && _mainViewModel.SystemSetup != null
                     && _mainViewModel.SystemSetup.SystemResetSelectorParameter != null
                     && _mainViewModel.SystemSetup.SystemResetSelectorParameter.Value == 0.001m)
            {
                // Reached only when the reset source is 0.002m and the system reset selector is
                // 0.001m. A null anywhere along the main view model, system setup and selector
                // chain skips this warning.
                AddWarning(string.Format(SR.WarningMessage_DisabledSystemResetIsFunctionReset));
                output = false;
            }

            return output;
        }
        #endregion
    }
}
