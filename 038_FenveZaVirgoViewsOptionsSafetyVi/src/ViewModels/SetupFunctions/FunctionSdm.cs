/*
 * Configures one setup safety function. Initialise asks the main view model's ParameterFactory for
 * fourteen parameters under fixed names, and the override properties sort them into the activate,
 * attribute, miscellaneous, input, output, validation and diagnostics lists that the base class
 * declares. Activate subscribes to encoder-type changes on the main view model and to value
 * changes of the power-on datum parameter. Release and Dispose detach both handlers. Either event
 * re-runs ValidateActiveFunctions, and AttributeValidation warns when channel 1's encoder type is
 * the enum default, Sc or Ssi while the power-on datum value is non-zero. Initialise must run
 * before any other member, because the parameter properties stay null until then.
 */
using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Validation;
using FenveZa.Virgo.Views.Options.SafetyViews.Events;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using NLog;
using System;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    /// <summary>
    /// This class extends the <see cref="FunctionBase"/> and represents the SDM Setup safety function.
    /// </summary>
    public class FunctionSdm : FunctionBase
    {
        #region Local Variables
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #region Parameter Name Constants
        /// <summary>
        /// These names go to the factory unchanged, with no function number added, so every
        /// instance of this class requests the same parameter names.
        /// </summary>
        private const string SCommandSource = "SdmCommandSource";
        private const string SGoLiveSource = "SdmGoLiveSource";
        private const string SDemand = "SdmDemand";
        private const string SDatumRequired = "SdmDatumRequired";
        private const string SSafePosition = "SdmSafePosition";
        private const string SZeroSpeedThreshold = "SdmZeroSpeedThreshold";
        private const string STimeout = "SdmTimeout";
        private const string SDatumSet = "SdmDatumSet";
        private const string SDatumOffset = "SdmDatumOffset";
        private const string SPowerOnDatum = "SdmPowerOnDatum";
        private const string SActivate = "SdmActivate";
        private const string SErrorOutput = "SdmErrorOut";
        private const string SDiagnosticOutput = "SdmDiagnosticOut";
        private const string SReady = "SdmReadyOut";
        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Each parameter property is assigned only in Initialise and is null before that; the
        /// private setters stop other types from replacing it.
        /// </summary>
        public ISafetyParameter ActivateParameter { get; private set; }
        public InputSelectorParameter CommandSelectorParameter { get; private set; }
        public InputSelectorParameter GoLiveSelectorParameter { get; private set; }
        public OutputSelectorParameter DemandOutputParameter { get; private set; }
        public OutputSelectorParameter DatumRequiredOutputParameter { get; private set; }
        public ISafetyParameter SafePositionParameter { get; private set; }
        public ISafetyParameter ZeroSpeedThresholdParameter { get; private set; }
        public ISafetyParameter TimeoutParameter { get; private set; }
        public ISafetyParameter DatumSetParameter { get; private set; }
        public ISafetyParameter DatumOffsetParameter { get; private set; }
        public ISafetyParameter PowerOnDatumParameter { get; private set; }
        public ISafetyParameter ErrorOutputParameter { get; private set; }
        public ISafetyParameter DiagnosticOutputParameter { get; private set; }
        public ISafetyParameter ReadyParameter { get; private set; }
        #endregion

        #region Constructor

        /// <summary>
        /// The constructor only forwards to the base; no parameter exists until Initialise is
        /// called.
        /// </summary>
        public FunctionSdm(FunctionTemplate functionTemplate, int functionNumber) : base(functionTemplate, functionNumber) { }
        #endregion

        #region Methods

        /// <summary>
        /// Initialises the function and its <see cref="ParameterBase"/> fields
        /// </summary>
        /// <param name="mainViewModel">The parent <see cref="SetupMainViewModel"/>.</param>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            base.Initialise(mainViewModel);

            // Every parameter is created with this function as owner and the trailing true flag.
            // The power-on datum is generated as an enum radio parameter, and AttributeValidation
            // compares its Value with zero.
            ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SActivate, this, true);
            CommandSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SCommandSource, this, true);
            GoLiveSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SGoLiveSource, this, true);
            DemandOutputParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SDemand, this, true);
            DatumRequiredOutputParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SDatumRequired, this, true);
            SafePositionParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SSafePosition, this, true);
            ZeroSpeedThresholdParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SZeroSpeedThreshold, this, true);
            TimeoutParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(STimeout, this, true);
            DatumSetParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SDatumSet, this, true);
            DatumOffsetParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SDatumOffset, this, true);
            PowerOnDatumParameter = mainViewModel.ParameterFactory.GenerateEnumRadioParameter(SPowerOnDatum, this, null, true);
            ErrorOutputParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SErrorOutput, this, true);
            DiagnosticOutputParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(SDiagnosticOutput, this, true);
            ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SReady, this, true);

            if (IsEnabled)
            {
                // If enabled at startup do activation as we will not
                // get a change event (change from null->false doesn't happen).
                Activate(mainViewModel);
            }
        }

        /// <summary>
        /// Attaches the two validation triggers before the base activation. Every handler added
        /// here is removed in both Release and Dispose; otherwise the encoder setup would keep
        /// holding a delegate to this function.
        /// </summary>
        internal override void Activate(SetupMainViewModel mainViewModel)
        {
            mainViewModel.EncoderSetup.EncoderTypeChanged += OnEncoderSetup_EncoderTypeChanged;
            PowerOnDatumParameter.ParameterValueChanged += OnPowerOnDatum_ParameterValueChanged;

            base.Activate(mainViewModel);
        }

        internal override void Release()
        {
            // The parameter handler is detached without a null check, so PowerOnDatumParameter
            // must already exist, which means Initialise must have run.
            PowerOnDatumParameter.ParameterValueChanged -= OnPowerOnDatum_ParameterValueChanged;

            // The encoder setup is reached through _mainViewModel, so its handler is detached only
            // when a main view model is present.
            if (_mainViewModel != null)
            {
                _mainViewModel.EncoderSetup.EncoderTypeChanged -= OnEncoderSetup_EncoderTypeChanged;
            }

            base.Release();
        }

        public override void Dispose()
        {
            // Dispose repeats the unsubscription done in Release, so the handlers are detached
            // even when Release was not called first.
            PowerOnDatumParameter.ParameterValueChanged -= OnPowerOnDatum_ParameterValueChanged;

            if (_mainViewModel != null)
            {
                _mainViewModel.EncoderSetup.EncoderTypeChanged -= OnEncoderSetup_EncoderTypeChanged;
            }

            base.Dispose();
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
                // This getter, like each list getter below, builds and returns a new array on
                // every read.
                return new[]
                {
                    ActivateParameter,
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
                // The datum set and datum offset parameters are on no expander list; they appear
                // only in DiagnosticsParameters.
                return new[]
                {
                    SafePositionParameter,
                    ZeroSpeedThresholdParameter,
                    TimeoutParameter,
                    PowerOnDatumParameter,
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
                    ErrorOutputParameter,
                    DiagnosticOutputParameter,
                    ReadyParameter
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
                return new[]
                {
                    CommandSelectorParameter,
                    GoLiveSelectorParameter,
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
                    DemandOutputParameter,
                    DatumRequiredOutputParameter
                };
            }
        }

        /// <summary>
        /// Gets all <see cref="OutputSelectorParameter"/>s that need to be verified against internal resource limits.
        /// </summary>
        protected override OutputSelectorParameter[] OutputSelectorParametersRequiringValidation
        {
            get
            {
                // Only the demand output is checked against resource limits; the datum-required
                // output is listed in OutputSelectorParameters but not here.
                return new[]
                {
                    DemandOutputParameter,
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
                // Adds the datum set and datum offset parameters, which no expander shows, and
                // leaves out the activate and ready parameters.
                return new[]
                {
                    CommandSelectorParameter,
                    GoLiveSelectorParameter,
                    DemandOutputParameter,
                    DatumRequiredOutputParameter,
                    SafePositionParameter,
                    ZeroSpeedThresholdParameter,
                    TimeoutParameter,
                    PowerOnDatumParameter,
                    DatumSetParameter,
                    DatumOffsetParameter,
                    ErrorOutputParameter,
                    DiagnosticOutputParameter,
                };
            }
        }

        /// <summary>
        /// Checks for warning conditions in the parameters of the function.
        /// </summary>
        /// <returns>True if valid; else false.</returns>
        protected override bool AttributeValidation()
        {
            // Without a main view model, or before Initialise has created the power-on datum
            // parameter, the check is skipped and the function counts as valid.
            if (_mainViewModel != null
                && PowerOnDatumParameter != null)
            {
                // Warn if EncoderResource=absolute and not Datum on Power Up=None.
                var encoderType = _mainViewModel.EncoderSetup.EncoderChannel1.EncoderType;
                // Only channel 1's encoder type is checked. The enum's default value, Sc and Ssi
                // share one branch; any other type falls through to true. Example: type Ssi with a
                // power-on datum value of 1 adds one warning naming Ssi and returns false, while
                // the same type with a value of 0 returns true.
                switch (encoderType)
                {
                    case default(EncoderType):
                    case EncoderType.Sc:
                    case EncoderType.Ssi:
                        if (PowerOnDatumParameter.Value != 0)
                        {
                            AddWarning(string.Format(SR.WarningMessage_DatumOnPowerUp, encoderType.ToString()));
                            return false;
                        }
                        break;
                }
            }
            return true;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Both handlers re-run ValidateActiveFunctions because the power-on datum value and the
        /// encoder type are the two inputs of AttributeValidation; the _mainViewModel guard skips
        /// this when no main view model is set.
        /// </summary>
        private void OnPowerOnDatum_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            if (_mainViewModel != null)
            {
                ValidateActiveFunctions();
            }
        }

        private void OnEncoderSetup_EncoderTypeChanged(object sender, EventArgs e)
        {
            if (_mainViewModel != null)
            {
                ValidateActiveFunctions();
            }
        }
        #endregion
    }
}
