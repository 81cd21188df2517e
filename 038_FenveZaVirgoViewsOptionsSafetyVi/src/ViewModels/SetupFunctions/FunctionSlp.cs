using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Contracts;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions;
using NLog;
using HND = FenveZa.Virgo.Views.Options.SafetyViews.Strings.SR;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    /// <summary>
    /// SLP class.
    /// </summary>
    public class FunctionSlp : FunctionBase
    {
        #region Object specific parameter constants

        //function specifiers
        private const string Slp = "Slp";

        // Input parameters
        private const string SOpMode = "OpmodeInSource";

        // Output parameters
        private const string SOutput = "DemandOut";
        private const string SSafetyActive = "SafetyActiveOut";

        // Inputs
        private const string SResetSelector = "ResetInSource";

        // Attribute parameters
        private const string SLowerPosition = "LowerSafePosition";
        /// <summary>
        /// Each constant is combined by NameBuilder with "Slp" and the function number to form the
        /// name passed to the factory. Changing a value changes which parameter is resolved.
        /// </summary>
        private const string SUpperPosition = "UpperSafePosition";
        private const string SDecelerationQ2 = "Q2Deceleration";
        private const string SDecelerationQ4 = "Q4Deceleration";

        // Outputs
        private const string SErrorOutput = "ErrorOut";
        private const string SDiagnosticOutput = "DiagnosticOut";

        // Activate
        private const string SActivate = "Activate";

        // Ready
        private const string SReady = "ReadyOut";

        // Gen Alarm
        private const string SGenerateMsfAlarms = "GenerateMsfAlarms";

        #endregion

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #region Parameter properties

        /// <summary>
        /// Gets the activate parameter.
        /// </summary>
        /// <value>
        ///  The activate parameter.
        /// </value>
        public ISafetyParameter ActivateParameter { get; private set; }

        /// <summary>
        /// Gets the <see cref="InputSelectorParameter"/> for setting the operating mode.
        /// </summary>
        public InputSelectorParameter SlpOpModeSelectorParameter { get; private set; }

        /// <summary>
        /// Gets the <see cref="InputSelectorParameter"/> for Reset.
        /// </summary>
        public InputSelectorParameter ResetSourceParameter { get; private set; }

        /// <summary>
        /// Gets the <see cref="OutputSelectorParameter"/> for setting the output.
        /// </summary>
        public OutputSelectorParameter SlpOutputParameter { get; private set; }

        /// <summary>
        /// Gets the <see cref="OutputSelectorParameter"/> for mirroring the output.
        /// </summary>
        public OutputSelectorParameter SlpSafetyActiveParameter { get; private set; }

        /// <summary>
        /// Gets the lower position.
        /// </summary>
        public ISafetyParameter SlpLowerPosition { get; private set; }

        /// <summary>
        /// Gets the upper position.
        /// </summary>
        public ISafetyParameter SlpUpperPosition { get; private set; }

        /// <summary>
        /// Gets the deceleration Q2.
        /// </summary>
        public ISafetyParameter SlpDecelerationQ2 { get; private set; }

        /// <summary>
        /// Gets the deceleration Q4.
        /// </summary>
        public ISafetyParameter SlpDecelerationQ4 { get; private set; }

        /// <summary>
        /// Gets the generate msf alarms parameter.
        /// </summary>
        public ISafetyParameter GenerateMsfAlarmsParameter { get; private set; }

        /// <summary>
        /// Gets the error output.
        /// </summary>
        public ISafetyParameter ErrorOutputParameter { get; private set; }

        /// <summary>
        /// Gets the diagnostic output.
        /// </summary>
        public ISafetyParameter DiagnosticOutputParameter { get; private set; }

        /// <summary>
        /// Gets the ready parameter.
        /// </summary>
        /// <value>
        /// The ready parameter.
        /// </value>
        public ISafetyParameter ReadyParameter { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionSlp"/> class.
        /// </summary>
        /// <param name="functionTemplate">The function template.</param>
        /// <param name="functionNumber">The function number.</param>
        public FunctionSlp(FunctionTemplate functionTemplate, int functionNumber) 
            : base(functionTemplate, functionNumber) 
        {
        }

        #endregion

        #region IFunctionVM
        /// <summary>
        /// Initialises this instance.
        /// </summary>
        /// <param name="mainViewModel">The main view model.</param>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            //call the base first
            base.Initialise(mainViewModel);

            // initialise parameters.
            ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(
                NameBuilder(Slp, this.Number, SActivate), 
                this,
                true);

            SlpOpModeSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(
                NameBuilder(Slp, this.Number, SOpMode), 
                this,
                true);

            ResetSourceParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(
                NameBuilder(Slp, this.Number, SResetSelector),
                this,
                true);

            SlpOutputParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(
                NameBuilder(Slp, this.Number, SOutput),
                this,
                true);

            SlpSafetyActiveParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(
                NameBuilder(Slp, this.Number, SSafetyActive),
                this,
                true);

            SlpLowerPosition = mainViewModel.ParameterFactory.GenerateSafetyParameter(
                NameBuilder(Slp, this.Number, SLowerPosition), 
                this,
                true);

            SlpUpperPosition = mainViewModel.ParameterFactory.GenerateSafetyParameter(
                NameBuilder(Slp, this.Number, SUpperPosition),
                this,
                true);

            SlpDecelerationQ2 = mainViewModel.ParameterFactory.GenerateSafetyParameter(
                NameBuilder(Slp, this.Number, SDecelerationQ2), 
                this,
                true);

            SlpDecelerationQ4 = mainViewModel.ParameterFactory.GenerateSafetyParameter(
                NameBuilder(Slp, this.Number, SDecelerationQ4), 
                this,
                true);

            ErrorOutputParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(
                NameBuilder(Slp, Number, SErrorOutput), 
                this,
                true);

            // The diagnostic output comes from GenerateDiagnosticParameter, not from
            // GenerateSafetyParameter like the other outputs.
            DiagnosticOutputParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(
                NameBuilder(Slp, Number, SDiagnosticOutput), 
                this,
                true);

            ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(
                NameBuilder(Slp, Number, SReady),
                this,
                true);

            // This is resolved last, and IsAlarmVisible reads it. The checks below and in
            // Activate, Release and Dispose see the value set here.
            GenerateMsfAlarmsParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(
                NameBuilder(Slp, Number, SGenerateMsfAlarms),
                this,
                true);

            // Have to set the value after the parameter has been resolved
            if (IsAlarmVisible)
            {
                // IsAlarmVisible is true only when the factory returned a parameter, so this never
                // runs on a null.
                GenerateMsfAlarmsParameter.HasBooleanMnemonics = true;
            }

            // Handlers are attached only for enabled functions. A disabled function is set up but
            // does not react to value changes.
            if (IsEnabled)
            {
                this.Activate(mainViewModel);
                // This is raised after Activate, so listeners see the function with its handlers
                // already attached.
                this.RaiseFunctionsChangedEvent();
            }
        }

        /// <summary>
        /// Activates this instance.
        /// </summary>
        /// <param name="mainViewModel">The main view model.</param>
        internal override void Activate(SetupMainViewModel mainViewModel)
        {
            // attach event handlers for changes to parameters
            ResetSourceParameter.ParameterValueChanged += OnResetSourceParameterValueChanged;

            // re validate when any parameters change
            SlpLowerPosition.ParameterValueChanged += this.ReValidate;
            // Lower and upper limits are checked against each other in ValidateRangeLimits, so a
            // change to either one must trigger validation.
            SlpUpperPosition.ParameterValueChanged += this.ReValidate;
            SlpDecelerationQ2.ParameterValueChanged += this.ReValidate;
            SlpDecelerationQ4.ParameterValueChanged += this.ReValidate;

            // The alarm handler exists only when the parameter exists. Release and Dispose use the
            // same condition so that removal matches.
            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.ParameterValueChanged += GenerateMsfAlarmsParameter_ValueChanged;
            }

            // do the base last
            base.Activate(mainViewModel);
        }

        /// <summary>
        /// Releases this instance.
        /// Removes any links to the parent etc
        /// </summary>
        internal override void Release()
        {
            //remove any handlers in the sub ViewModels
            ResetSourceParameter.ParameterValueChanged -= OnResetSourceParameterValueChanged;
            // Release and Dispose remove the same handlers. Removing a delegate that is not
            // attached does nothing, so calling both, or calling either without Activate, is
            // harmless once Initialise has run.
            SlpLowerPosition.ParameterValueChanged -= this.ReValidate;
            SlpUpperPosition.ParameterValueChanged -= this.ReValidate;
            SlpDecelerationQ2.ParameterValueChanged -= this.ReValidate;
            SlpDecelerationQ4.ParameterValueChanged -= this.ReValidate;

            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.ParameterValueChanged -= GenerateMsfAlarmsParameter_ValueChanged;
            }

            // The base is released after this class's handlers are removed, the reverse of
            // Activate.
            base.Release();
        }

        /// <summary>
        /// Performs specific cleanup when this ViewModel is replaced
        /// </summary>
        public override void Dispose()
        {
            ResetSourceParameter.ParameterValueChanged -= OnResetSourceParameterValueChanged;
            SlpLowerPosition.ParameterValueChanged -= this.ReValidate;
            SlpUpperPosition.ParameterValueChanged -= this.ReValidate;
            SlpDecelerationQ2.ParameterValueChanged -= this.ReValidate;
            SlpDecelerationQ4.ParameterValueChanged -= this.ReValidate;

            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.ParameterValueChanged -= GenerateMsfAlarmsParameter_ValueChanged;
            }

            // The base is disposed last, after this class's handlers are removed.
            base.Dispose();
        }
        #endregion

        #region IFunctionVM Properties

        /// <summary>
        /// Only need to test things relative to this function.  Others are checked in the
        /// mainviewModel tests.
        /// </summary>
        /// <returns>
        /// True if valid.
        /// </returns>
        protected override bool AttributeValidation()
        {
            // Each check below puts its own call left of `&&` so it always runs, even after an
            // earlier failure. That way every warning is added in one pass, and the result is
            // false if any check fails.
            bool isValid = true;

            // Warn if the system reset is disabled, as it would mean this function could not be reset
            if ((ResetSourceParameter.Value == (PValue)0.002m)
                && (_mainViewModel != null)
                && (_mainViewModel.SystemSetup != null)
                && (_mainViewModel.SystemSetup.SystemResetSelectorParameter != null)
                && (_mainViewModel.SystemSetup.SystemResetSelectorParameter.Value == (PValue)0.001m))
            {
                // This makes validation fail, not just add a message. The check only fires when
                // the function's reset source and the system reset selector hold those two exact
                // values, and when the main view model, its system setup and the selector all
                // exist.
                AddWarning(string.Format(HND.WarningMessage_DisabledSystemResetIsFunctionReset));
                isValid = false;
            }

            // parameter dependancy validation
            isValid = this.CheckChainForGenerateMsfAlarms(GenerateMsfAlarmsParameter) && isValid;

            // remaining validation
            isValid = ValidateRangeLimits(SlpLowerPosition, SlpUpperPosition) && isValid;

            return isValid;
        }

        /// <summary>
        /// Gets the activate parameters.
        /// </summary>
        /// <value>
        /// The activate parameters.
        /// </value>
        protected override ISafetyParameter[] ActivateParameters
        {
            // A new array is built on every read, so callers cannot change the function's lists
            // through it.
            get { return new[] { ActivateParameter }; }
        }

        /// <summary>
        /// Gets the attribute parameters.
        /// </summary>
        /// <value>
        /// The attribute parameters.
        /// </value>
        protected override ISafetyParameter[] AttributeParameters
        {
            get 
            {
                return new[] 
                { 
                    SlpLowerPosition, 
                    SlpUpperPosition, 
                    SlpDecelerationQ2,
                    SlpDecelerationQ4,
                    GenerateMsfAlarmsParameter 
                }; 
            }
        }

        /// <summary>
        /// Gets the miscellaneous parameters.
        /// </summary>
        protected override ISafetyParameter[] MiscellaneousParameters
        {
            get { return new[] { ErrorOutputParameter, DiagnosticOutputParameter, ReadyParameter }; }
        }

        /// <summary>
        /// Gets the input selector parameters.
        /// </summary>
        /// <value>
        /// The input selector parameters.
        /// </value>
        public override InputSelectorParameter[] InputSelectorParameters
        {
            get { return new[] { SlpOpModeSelectorParameter, ResetSourceParameter }; }
        }

        /// <summary>
        /// Gets the output selector parameters.
        /// </summary>
        /// <value>
        /// The output selector parameters.
        /// </value>
        public override OutputSelectorParameter[] OutputSelectorParameters
        {
            get { return new[] { SlpOutputParameter, SlpSafetyActiveParameter}; }
        }

        /// <summary>
        /// Only need to test the parameters directly linked to this function. 
        /// The subscription list comes through here.
        /// </summary>
        protected override OutputSelectorParameter[] OutputSelectorParametersRequiringValidation
        {
            // SlpSafetyActiveParameter appears in OutputSelectorParameters but not here, so it is
            // not validated through this list.
            get { return new[] { SlpOutputParameter }; }
        }

        /// <summary>
        /// Gets the diagnostics parameters.
        /// </summary>
        /// <value>
        /// The diagnostics parameters.
        /// </value>
        protected override ISafetyParameter[] DiagnosticsParameters
        {
            get 
            {
                return new ISafetyParameter[]
                {  
                    // inputs
                    SlpOpModeSelectorParameter,
                    ResetSourceParameter,

                    // outputs
                    SlpOutputParameter,
                    SlpSafetyActiveParameter,

                    // attributes
                    SlpLowerPosition,
                    SlpUpperPosition,
                    SlpDecelerationQ2,
                    SlpDecelerationQ4,
                    GenerateMsfAlarmsParameter,

                    // misc
                    ErrorOutputParameter,
                    DiagnosticOutputParameter,
                };
            }
        }

        /// <summary>
        /// Any function linked with this one so that if this one changes the linked functions need to
        /// be revalidated.  Also if they are updated this function should be checked.
        /// </summary>
        internal override string[] LinkedFunctionNames
        {
            // A change to this function revalidates the function named "SDM", and a change there
            // revalidates this one.
            get { return new[] { "SDM" }; }            
        }

        /// <summary>
        /// Gets a value indicating whether this instance is function requires alarm.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is function requires alarm; otherwise, <c>false</c>.
        /// </value>
        public bool IsAlarmVisible 
        { 
            get 
            { 
                // Visibility depends only on whether the factory produced the parameter, not on
                // its value.
                return GenerateMsfAlarmsParameter != null; 
            } 
        }

        /// <summary>
        /// Gets a value indicating if alarm generation is enabled for this function.
        /// </summary>
        /// <value>
        ///   <c>true</c> if alarm generation is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsAlarmEnabled 
        { 
            get 
            {
                if (IsAlarmVisible)
                {
                    return GenerateMsfAlarmsParameter.Value.AsBool;
                }

                // With no alarm parameter, alarms count as disabled.
                return false;
            } 
        }


        #endregion

        #region: Parameter value changed handlers

        /// <summary>
        /// Called when the reset source parameter value changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ParameterValueChangedEventArgs"/> instance containing the event data.</param>
        private void OnResetSourceParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // All active functions are revalidated, not just this one, because the reset-source
            // warning compares this value with the system reset selector.
            ValidateActiveFunctions();
        }

        /// <summary>
        /// Needed for lower level Functions.  Most lower levels don't cause a function revalidation unless it is
        /// a parameter that directly impacts the function.
        /// e.g Input levels influencing range limit validation.
        /// </summary>
        /// <param name="sender">sending cached tool parameter</param>
        /// <param name="e">Change in value data</param>
        private void ReValidate(object sender, ParameterValueChangedEventArgs e)
        {
            // Changes that arrive before initialisation finishes are ignored, so loading parameter
            // values does not start validation.
            if (IsInitialised)
            {
                // Only this function is revalidated here. The reset-source and alarm handlers
                // revalidate every active function instead.
                RaiseFunctionVmValidate();
            }
        }

        /// <summary>
        /// Handles the ValueChanged event of the GenerateMsfAlarmsParameter control.
        /// Need to revalidate everything when this changes
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">
        /// The <see cref="ParameterValueChangedEventArgs"/> instance containing the event data.
        /// </param>
        private void GenerateMsfAlarmsParameter_ValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // IsAlarmEnabled is computed from the parameter and has no setter, so bindings only
            // update when this is raised.
            RaisePropertyChanged(() => IsAlarmEnabled);
            // Every active function is revalidated because CheckChainForGenerateMsfAlarms depends
            // on this value.
            ValidateActiveFunctions();
        }

        #endregion
    }
}
