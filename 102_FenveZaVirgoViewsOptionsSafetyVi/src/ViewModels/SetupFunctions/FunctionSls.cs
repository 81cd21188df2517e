/*
 * Defines the setup view model for one numbered speed-limit safety function. Initialise asks the
 * main view model's parameter factory for every input selector, output selector, configuration and
 * diagnostic parameter, and Activate then hooks change handlers onto a few of them. Release and
 * Dispose unhook the same handlers. The base class reads the grouped arrays near the end of the
 * file to enable, validate and list parameters. AttributeValidation adds warnings for conflicting
 * input choices and reset settings. Every parameter property is null until Initialise assigns it,
 * so Initialise must run before Activate, Release, Dispose, validation or any array getter.
 */
using System.Linq.Expressions;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Contracts;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    /// <summary>
    /// Safe speed control viewmodel
    /// </summary>
    public class FunctionSls : FunctionBase
    {
        #region private constants

        /// <summary>
        /// Name fragments passed to NameBuilder with the Sls prefix and this function's Number.
        /// Each string must match the parameter name the factory knows, so editing a value rebinds
        /// or breaks the matching property.
        /// </summary>
        private const string Sls = "Sls";
        private const string SSafeSpeedControl = "SpeedLimitInSource";
        private const string SZeroSpeedControl = "ZeroSpeedInSource";
        private const string SOutput = "DemandOut";
        private const string SSafetyActive = "SafetyActiveOut";
        private const string SAtZeroSpeed = "AtZeroSpeedOut";
        private const string SBelowSafeSpeed = "BelowSpeedLimitOut";
        private const string SResetSelector = "ResetInSource";
        private const string SRequestLimitedSpeed = "RequestLimitedSpeed";
        private const string SRequestStandstill = "RequestStandstill";

        /// <summary>
        /// Suffixes for the configuration parameters. The constant names and the strings differ in
        /// places (for example "Deceleration1" backs the deceleration-to-safe-speed property), so
        /// keep each pairing as it stands.
        /// </summary>
        private const string SDecelerationMode = "DecelerationMode";
        private const string SSafeSpeed = "SafeSpeed";
        private const string SDecelerationToSafeSpeed = "Deceleration1";
        private const string SDecelerationToZeroSpeed = "Deceleration2";
        private const string STimeToSafeSpeed = "TimeToSafeSpeed";
        private const string STimeToZeroSpeed = "TimeToZeroSpeed";
        private const string SZeroSpeedThreshold = "ZeroSpeedThreshold";
        private const string SMaxStandstillDistance = "MaxStandstillDistance";
        private const string SZeroSpeedMode = "ZeroSpeedMode";
        private const string SDwellTimeToSafeSpeed = "DwellTime1";
        private const string SDwellTimeToZeroSpeed = "DwellTime2";
        private const string SSpeedUnderrideMultiplier = "SpeedUnderrideMultiplier";
        private const string SSpeedControlTolerance = "SpeedControlTolerance";
        private const string SSpeedUnderrideInput = "SpeedUnderrideSource";

        /// <summary>
        /// Suffixes for the enable, ready, error, diagnostic and alarm parameters, which are
        /// grouped separately in the arrays further down.
        /// </summary>
        private const string SErrorOutput = "ErrorOut";
        private const string SDiagnosticOutput = "DiagnosticOut";
        private const string SActivate = "Activate";
        private const string SReady = "ReadyOut";
        private const string SGenerateMsfAlarms = "GenerateMsfAlarms";

        #endregion

        #region safety configuration parameters

        /// <summary>
        /// Configuration values edited by the user. Initialise assigns them, and
        /// AttributeParameters and DiagnosticsParameters list them in this same order.
        /// </summary>
        public ISafetyParameter SlsDecelerationModeParameter { get; private set; }
        public ISafetyParameter SlsSafeSpeedParameter { get; private set; }
        public ISafetyParameter SlsDecelerationToSafeSpeedParameter { get; private set; }
        public ISafetyParameter SlsDecelerationToZeroSpeedParameter { get; private set; }
        public ISafetyParameter SlsTimeToSafeSpeedParameter { get; private set; }
        public ISafetyParameter SlsTimeToZeroSpeedParameter { get; private set; }
        public ISafetyParameter SlsZeroSpeedThresholdParameter { get; private set; }
        public ISafetyParameter SlsMaxStandstillDistanceParameter { get; private set; }
        public ISafetyParameter SlsZeroSpeedModeParameter { get; private set; }
        public ISafetyParameter SlsDwellTimeToSafeSpeedParameter { get; private set; }
        public ISafetyParameter SlsDwellTimeToZeroSpeedParameter { get; private set; }
        public ISafetyParameter SlsSpeedUnderrideMultiplierParameter { get; private set; }
        public ISafetyParameter SlsSpeedControlToleranceParameter { get; private set; }

        #endregion safety configuration parameters

        #region input parameters

        /// <summary>
        /// Input source parameters.
        /// </summary>
        public InputSelectorParameter SlsSafeSpeedControlSelectorParameter { get; private set; }
        /// <summary>
        /// Activate hooks this selector and the safe-speed selector to
        /// OnInputParameterValueChanged, because together they decide OnlyZero.
        /// </summary>
        public InputSelectorParameter SlsZeroSpeedControlSelectorParameter { get; private set; }
        public InputSelectorParameter ResetSourceParameter { get; private set; }
        /// <summary>
        /// Static input(s) (user selectable).
        /// </summary>
        public InputSelectorParameter SlsSpeedUnderrideInputParameter { get; private set; }

        #endregion input parameters

        #region output selectors

        /// <summary>
        /// Output destinations.
        /// </summary>
        public OutputSelectorParameter SlsOutputParameter { get; private set; }
        /// <summary>
        /// Of the output selectors, only SlsOutputParameter is returned by
        /// OutputSelectorParametersRequiringValidation.
        /// </summary>
        public OutputSelectorParameter SlsSafetyActiveParameter { get; private set; }
        public OutputSelectorParameter SlsAtZeroSpeedParameter { get; private set; }
        public OutputSelectorParameter SlsBelowSafeSpeedParameter { get; private set; }
        public OutputSelectorParameter SlsRequestSafeSpeedParameter { get; private set; }
        public OutputSelectorParameter SlsRequestZeroSpeedParameter { get; private set; }

        #endregion output selectors

        #region miscellaneous parameters

        //Alarms
        public ISafetyParameter GenerateMsfAlarmsParameter { get; private set; }

        /// <summary>
        /// The enable, ready, error and diagnostic parameters. ActivateParameter is the only entry
        /// of ActivateParameters; the other three form MiscellaneousParameters.
        /// </summary>
        public ISafetyParameter ErrorOutputParameter { get; private set; }
        public ISafetyParameter DiagnosticOutputParameter { get; private set; }
        public ISafetyParameter ActivateParameter { get; private set; }
        public ISafetyParameter ReadyParameter { get; private set; }

        #endregion Diagnostic parameters

        #region constructors

        /// <summary>
        /// Parameters are not created here. They stay null until Initialise runs with the main view
        /// model.
        /// </summary>
        public FunctionSls(FunctionTemplate functionTemplate, int functionNumber)
            : base(functionTemplate, functionNumber)
        {
        }

        #endregion constructors

        #region virtual methods

        /// <summary>
        /// Initialises this instance.
        /// </summary>
        /// <param name="mainViewModel">The main view model.</param>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            // Runs the base initialisation first; Number and _mainViewModel are read below and
            // during later validation.
            base.Initialise(mainViewModel);
            // Each parameter is requested by a name built from the Sls prefix, this function's
            // Number and a suffix constant, so two functions with different numbers get separate
            // parameter sets.
            SlsSafeSpeedControlSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(Sls, Number, SSafeSpeedControl), this, true);
            SlsZeroSpeedControlSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(Sls, Number, SZeroSpeedControl), this, true);
            SlsOutputParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Sls, Number, SOutput), this, true);

            SlsSafetyActiveParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Sls, Number, SSafetyActive), this, true);
            SlsAtZeroSpeedParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Sls, Number, SAtZeroSpeed), this, true);
            SlsBelowSafeSpeedParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Sls, Number, SBelowSafeSpeed), this, true);
            ResetSourceParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(Sls, Number, SResetSelector), this, true);
            SlsRequestSafeSpeedParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Sls, Number, SRequestLimitedSpeed), this, true);
            SlsRequestZeroSpeedParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Sls, Number, SRequestStandstill), this, true);

            // The deceleration mode and zero speed mode come from GenerateEnumRadioParameter
            // rather than GenerateSafetyParameter. The deceleration mode value is also read by the
            // OnlyZero condition.
            SlsDecelerationModeParameter = mainViewModel.ParameterFactory.GenerateEnumRadioParameter(NameBuilder(Sls, Number, SDecelerationMode), this, null, true);
            SlsSafeSpeedParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Sls, Number, SSafeSpeed), this, true);
            SlsDecelerationToSafeSpeedParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Sls, Number, SDecelerationToSafeSpeed), this, true);
            SlsDecelerationToZeroSpeedParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Sls, Number, SDecelerationToZeroSpeed), this, true);
            SlsTimeToSafeSpeedParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Sls, Number, STimeToSafeSpeed), this, true);
            SlsTimeToZeroSpeedParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Sls, Number, STimeToZeroSpeed), this, true);
            SlsZeroSpeedThresholdParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Sls, Number, SZeroSpeedThreshold), this, true);
            SlsMaxStandstillDistanceParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Sls, Number, SMaxStandstillDistance), this, true);
            SlsZeroSpeedModeParameter = mainViewModel.ParameterFactory.GenerateEnumRadioParameter(NameBuilder(Sls, Number, SZeroSpeedMode), this, null, true);
            SlsDwellTimeToSafeSpeedParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Sls, Number, SDwellTimeToSafeSpeed), this, true);
            SlsDwellTimeToZeroSpeedParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Sls, Number, SDwellTimeToZeroSpeed), this, true);
            SlsSpeedUnderrideMultiplierParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Sls, Number, SSpeedUnderrideMultiplier), this, true);
            SlsSpeedControlToleranceParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Sls, Number, SSpeedControlTolerance), this, true);

            // The speed underride selector is not hooked to any handler.
            // OnInputParameterValueChanged only writes to it, and
            // ValidateSpeedLimitAndSpeedUnderrideInputs reads its CurrentDynamicInput.
            SlsSpeedUnderrideInputParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(Sls, Number, SSpeedUnderrideInput), this, true);

            // The diagnostic output uses GenerateDiagnosticParameter; the error, activate and
            // ready parameters use the generic safety parameter factory.
            ErrorOutputParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Sls, Number, SErrorOutput), this, true);
            DiagnosticOutputParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(NameBuilder(Sls, Number, SDiagnosticOutput), this, true);
            ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Sls, Number, SActivate), this, true);
            ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Sls, Number, SReady), this, true);

            // IsAlarmVisible is derived from whether this call returned a parameter. Every later
            // alarm step, including subscribing and unsubscribing the alarm handler, is skipped
            // when it returned null.
            GenerateMsfAlarmsParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Sls, Number, SGenerateMsfAlarms), this, true);

            // Only a parameter that exists can be marked to use boolean mnemonics.
            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.HasBooleanMnemonics = true;
            }

            // Handlers are attached only for an enabled function. A disabled one has no
            // subscriptions until Activate is called separately.
            if (IsEnabled)
            {
                Activate(mainViewModel);
            }
        }

        /// <summary>
        /// Activates the specified main view model.
        /// </summary>
        /// <param name="mainViewModel">The main view model.</param>
        internal override void Activate(SetupMainViewModel mainViewModel)
        {
            // Sets the starting zero-only state from current values, because the change handler
            // only recomputes it on later edits. Example: safe speed selector 0.001m, zero speed
            // selector 0.002m and deceleration mode 1 give true; the same selectors with mode 0.0m
            // give false.
            OnlyZero = SlsSafeSpeedControlSelectorParameter.Value == 0.001m &&
                SlsZeroSpeedControlSelectorParameter.Value != 0.001m &&
                SlsDecelerationModeParameter.Value != 0.0m;

            // Changing the reset source re-runs the main view model's active function validation,
            // since AttributeValidation compares it with the system reset selector.
            ResetSourceParameter.ParameterValueChanged += OnResetSourceParameterValueChanged;
            SlsSafeSpeedControlSelectorParameter.ParameterValueChanged += OnInputParameterValueChanged;
            SlsZeroSpeedControlSelectorParameter.ParameterValueChanged += OnInputParameterValueChanged;
            SlsDecelerationModeParameter.ParameterValueChanged += OnInputParameterValueChanged;

            // The deceleration mode has two handlers. One refreshes OnlyZero and the underride
            // input, and the other requests revalidation.
            SlsDecelerationModeParameter.ParameterValueChanged += ReValidate;
            SlsDecelerationToSafeSpeedParameter.ParameterValueChanged += ReValidate;
            SlsDecelerationToZeroSpeedParameter.ParameterValueChanged += ReValidate;

            // Uses the same IsAlarmVisible check as Release and Dispose. The property depends only
            // on the parameter assigned once in Initialise, so every subscription made here is
            // removed there.
            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.ParameterValueChanged += GenerateMsfAlarmsParameter_ValueChanged;
            }

            // The base activation runs after this class's handlers and OnlyZero are in place.
            base.Activate(mainViewModel);
        }

        /// <summary>
        /// Unregisters event handlers so that an unused instance of this object can be released by the garbage collector.
        /// </summary>
        internal override void Release()
        {
            // Removes each handler added in Activate, pairing each event with the same method, so
            // the parameters keep no reference back to this instance.
            ResetSourceParameter.ParameterValueChanged -= OnResetSourceParameterValueChanged;
            SlsSafeSpeedControlSelectorParameter.ParameterValueChanged -= OnInputParameterValueChanged;
            SlsZeroSpeedControlSelectorParameter.ParameterValueChanged -= OnInputParameterValueChanged;
            SlsDecelerationModeParameter.ParameterValueChanged -= OnInputParameterValueChanged;

            SlsDecelerationModeParameter.ParameterValueChanged -= ReValidate;
            SlsDecelerationToSafeSpeedParameter.ParameterValueChanged -= ReValidate;
            SlsDecelerationToZeroSpeedParameter.ParameterValueChanged -= ReValidate;

            // Skipped when no alarm parameter exists, which matches the skipped subscription in
            // Activate.
            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.ParameterValueChanged -= GenerateMsfAlarmsParameter_ValueChanged;
            }

            base.Release();
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        public override void Dispose()
        {
            // Performs the same unsubscriptions as Release and then hands over to the base
            // Dispose.
            ResetSourceParameter.ParameterValueChanged -= OnResetSourceParameterValueChanged;
            SlsSafeSpeedControlSelectorParameter.ParameterValueChanged -= OnInputParameterValueChanged;
            SlsZeroSpeedControlSelectorParameter.ParameterValueChanged -= OnInputParameterValueChanged;
            SlsDecelerationModeParameter.ParameterValueChanged -= OnInputParameterValueChanged;

            SlsDecelerationModeParameter.ParameterValueChanged -= ReValidate;
            SlsDecelerationToSafeSpeedParameter.ParameterValueChanged -= ReValidate;
            SlsDecelerationToZeroSpeedParameter.ParameterValueChanged -= ReValidate;
            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.ParameterValueChanged -= GenerateMsfAlarmsParameter_ValueChanged;
            }

            base.Dispose();
        }

        /// <summary>
        /// Validates the attributes.
        /// </summary>
        /// <returns></returns>
        protected override bool AttributeValidation()
        {
            // Starts valid; each check below can only clear the result.
            var result = true;

            // Warns when this function's reset source is 0.002m while the system reset selector is
            // 0.001m. The null checks let validation run before the main view model or its system
            // setup is available; in that case no warning is added.
            if (ResetSourceParameter.Value == 0.002m &&
                _mainViewModel != null &&
                _mainViewModel.SystemSetup != null &&
                _mainViewModel.SystemSetup.SystemResetSelectorParameter != null &&
                _mainViewModel.SystemSetup.SystemResetSelectorParameter.Value == 0.001m)
            {
                // string.Format is given only the resource text, so the message is used as it is.
                AddWarning(string.Format(SR.WarningMessage_DisabledSystemResetIsFunctionReset));
                result = false;
            }

            // Compound &= always evaluates its right side, so every remaining check runs and adds
            // its warning even after an earlier check failed. The user sees all problems at once.
            result &= CheckChainForGenerateMsfAlarms(GenerateMsfAlarmsParameter);

            // Input conflicts are checked last. A failure adds a warning and clears the result.
            result &= ValidateSpeedLimitAndZeroSpeedInputs();
            // Example: safe speed selector 0.001m together with a dynamic underride input gives
            // false here, and the combined result becomes false.
            result &= ValidateSpeedLimitAndSpeedUnderrideInputs();
            return result;
        }

        #endregion virtual methods

        #region abstract methods implementation

        /// <summary>
        /// Enable/Disable parameters
        /// </summary>
        protected override ISafetyParameter[] ActivateParameters
        {
            // Only the activate parameter enables or disables this function.
            get { return new[] { ActivateParameter }; }
        }

        /// <summary>
        /// Attributes receiving user input
        /// </summary>
        protected override ISafetyParameter[] AttributeParameters
        {
            get
            {
                // The user-editable configuration parameters plus the alarm switch, in the same
                // order as the property declarations. A new array is built on every read.
                return
                    new[]
                        {
                            //Configuration
                             SlsDecelerationModeParameter,
                             SlsSafeSpeedParameter,
                             SlsDecelerationToSafeSpeedParameter,
                             SlsDecelerationToZeroSpeedParameter,
                             SlsTimeToSafeSpeedParameter,
                             SlsTimeToZeroSpeedParameter,
                             SlsZeroSpeedThresholdParameter,
                             SlsMaxStandstillDistanceParameter,
                             SlsZeroSpeedModeParameter,
                             SlsDwellTimeToSafeSpeedParameter,
                             SlsDwellTimeToZeroSpeedParameter,
                             SlsSpeedUnderrideMultiplierParameter,
                             SlsSpeedControlToleranceParameter,
                            //Diagnostics
                             GenerateMsfAlarmsParameter
                        };
            }
        }

        /// <summary>
        /// Alarms + diagnostic output
        /// </summary>
        protected override ISafetyParameter[] MiscellaneousParameters
        {
            get
            {
                // The error, diagnostic and ready outputs, grouped apart from the configuration
                // attributes.
                return new[]
                    { ErrorOutputParameter
                    , DiagnosticOutputParameter
                    , ReadyParameter
                    };
            }
        }

        /// <summary>
        /// Input selectors
        /// </summary>
        public override InputSelectorParameter[] InputSelectorParameters
        {
            get
            {
                // All four input selectors, the underride input among them, even though Activate
                // subscribes to only three.
                return new[] { SlsSafeSpeedControlSelectorParameter
                             , SlsZeroSpeedControlSelectorParameter
                             , ResetSourceParameter
                             , SlsSpeedUnderrideInputParameter
                };
            }
        }

        /// <summary>
        /// Output selectors parameters
        /// </summary>
        public override OutputSelectorParameter[] OutputSelectorParameters
        {
            get
            {
                // All six output destinations; the requiring-validation list below is a subset of
                // this array.
                return new[] { SlsOutputParameter
                             , SlsSafetyActiveParameter
                             , SlsAtZeroSpeedParameter
                             , SlsBelowSafeSpeedParameter
                             , SlsRequestSafeSpeedParameter
                             , SlsRequestZeroSpeedParameter
                };
            }
        }

        /// <summary>
        /// Select all output selectors parameters that require validation against feeback inputs.
        /// </summary>
        protected override OutputSelectorParameter[] OutputSelectorParametersRequiringValidation
        {
            get
            {
                // Of the six outputs, only the demand output is returned for checking against
                // feedback inputs.
                return new[] { SlsOutputParameter };
            }
        }

        /// <summary>
        /// Diagnostics parameters
        /// </summary>
        protected override ISafetyParameter[] DiagnosticsParameters
        {
            get
            {
                // Combines the input selectors, output selectors, configuration values, alarm
                // switch, error and diagnostic outputs into one list. The activate and ready
                // parameters are not part of it.
                return
                    new[]
                        {
                            //Input selectors
                             SlsSafeSpeedControlSelectorParameter,
                             SlsZeroSpeedControlSelectorParameter,
                             ResetSourceParameter,
                             SlsSpeedUnderrideInputParameter,

                            //Output selectors
                             SlsOutputParameter,
                             SlsSafetyActiveParameter,
                             SlsAtZeroSpeedParameter,
                             SlsBelowSafeSpeedParameter,
                             SlsRequestSafeSpeedParameter,
                             SlsRequestZeroSpeedParameter,

                            //Diagnostics
                             SlsDecelerationModeParameter,
                             SlsSafeSpeedParameter,
                             SlsDecelerationToSafeSpeedParameter,
                             SlsDecelerationToZeroSpeedParameter,
                             SlsTimeToSafeSpeedParameter,
                             SlsTimeToZeroSpeedParameter,
                             SlsZeroSpeedThresholdParameter,
                             SlsMaxStandstillDistanceParameter,
                             SlsZeroSpeedModeParameter,
                             SlsDwellTimeToSafeSpeedParameter,
                             SlsDwellTimeToZeroSpeedParameter,
                             SlsSpeedUnderrideMultiplierParameter,
                             SlsSpeedControlToleranceParameter,

                             GenerateMsfAlarmsParameter,
                             ErrorOutputParameter,
                             DiagnosticOutputParameter,
                        };
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Backing field for OnlyZero. It is written only through the private setter, so every
        /// update raises a change notification.
        /// </summary>
        private bool _onlyZero;
        public bool OnlyZero
        {
            get { return _onlyZero; }
            private set
            {
                _onlyZero = value;
                // Raises a notification on every assignment, even when the value is unchanged,
                // because the setter does not compare with the old value.
                RaisePropertyChanged(() => OnlyZero);
            }
        }

        public bool IsAlarmVisible
        {
            get
            {
                // True whenever the factory supplied an alarm parameter in Initialise. Before
                // Initialise it is false because the property is still null.
                return GenerateMsfAlarmsParameter != null;
            }
        }

        public bool IsAlarmEnabled
        {
            get
            {
                if (IsAlarmVisible)
                {
                    // Reads the alarm parameter's current value as a boolean.
                    // GenerateMsfAlarmsParameter_ValueChanged raises a notification for this
                    // property so bound views pick up changes.
                    return GenerateMsfAlarmsParameter.Value.AsBool;
                }
                else
                {
                    return false;
                }
            }
        }

        #endregion Public properties

        #region Private methods

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// When resetting is set, validate active functions.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="FenveZa.Virgo.Views.Options.OptionViewCommon.Events.ParameterValueChangedEventArgs"/> instance containing the event data.</param>
        private void OnResetSourceParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // The event data is ignored; any reset source change triggers validation across the
            // active functions.
            ValidateActiveFunctions();
        }

        /// <summary>
        /// Re-validates this instance when the value changes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ParameterValueChangedEventArgs"/> instance containing the event data.</param>
        private void ReValidate(object sender, ParameterValueChangedEventArgs e)
        {
            // Changes that arrive before initialisation has finished do not request validation.
            if (IsInitialised)
            {
                RaiseFunctionVmValidate();
            }
        }

        /// <summary>
        /// When an input selector or the deceleration mode changes, update the speed underride input and the zero-only state.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnInputParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // When the safe speed selector equals 0.001m, the underride input is forced to 0.001m.
            // This runs before OnlyZero is recomputed. This instance has no handler on the
            // underride parameter, so the assignment does not call back into this class.
            if (SlsSafeSpeedControlSelectorParameter.Value == 0.001m)
            {
                SlsSpeedUnderrideInputParameter.Value = 0.001m;
            }

            // Uses the same three-way condition as Activate, so the zero-only state follows
            // whichever of the three hooked parameters changed.
            OnlyZero = SlsSafeSpeedControlSelectorParameter.Value == 0.001m &&
                SlsZeroSpeedControlSelectorParameter.Value != 0.001m &&
                SlsDecelerationModeParameter.Value != 0.0m;
        }

        /// <summary>
        /// Handles the ValueChanged event of the GenerateMsfAlarmsParameter control.
        /// Alert partial view model that the parameter has changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GenerateMsfAlarmsParameter_ValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // Notifies bindings first so the alarm state is current before validation runs.
            RaisePropertyChanged(() => IsAlarmEnabled);
            // Toggling alarms can change the outcome of CheckChainForGenerateMsfAlarms, so all
            // active functions are revalidated.
            ValidateActiveFunctions();
        }

        /// <summary>
        /// Validates the speed limit and zero speed inputs.
        /// </summary>
        /// <returns></returns>
        private bool ValidateSpeedLimitAndZeroSpeedInputs()
        {
            // When the speed limit input and the zero speed input are both selected then disable the function.
            if (SlsSafeSpeedControlSelectorParameter.Value == 0.001m && SlsZeroSpeedControlSelectorParameter.Value == 0.001m)
            {
                // Adds the warning and returns false; AttributeValidation still runs its later
                // check.
                AddWarning(SR.FunctionWarning_SpeedLimitAndZeroSpeedInputs);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates the speed limit and speed underride inputs.
        /// </summary>
        /// <returns></returns>
        private bool ValidateSpeedLimitAndSpeedUnderrideInputs()
        {
            // Fails only when the safe speed selector equals 0.001m and the underride parameter
            // reports a current dynamic input. OnInputParameterValueChanged sets the underride
            // value to 0.001m in the same safe speed selector case.
            if (SlsSafeSpeedControlSelectorParameter.Value == 0.001m && SlsSpeedUnderrideInputParameter.CurrentDynamicInput != null)
            {
                AddWarning(SR.FunctionWarning_SpeedLimitAndSpeedUnderrideInputs);
                return false;
            }

            return true;
        }

        #endregion Private methods
    }
}
