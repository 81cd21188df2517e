using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using System;
using System.Linq;

namespace FenveZa.Virgo.Views.Options.SafetyViews.BoundaryInputs
{
    /// <summary>
    /// Hardware Input BoundaryInput Class
    /// </summary>
    public class HardwareInput : BoundaryInput
    {
        /// <summary>
        /// Raw filter time value that stands for 1 ms; External and Pulsed modes require exactly
        /// this value, and any other value raises a warning in Validate.
        /// </summary>
        private const int FilterTimeValueForOneMillisecond = 8;

        /// <summary>
        /// Hardware Input Constructor
        /// </summary>
        /// <param name="outputSelector">DI input selector</param>
        /// <param name="activate">DI activate parameter</param>
        /// <param name="reset">DI reset selector</param>
        /// <param name="discrepancyTime">DI discrepancy time parameter</param>
        /// <param name="mode">DI mode parameter</param>
        /// <param name="filterTime">DI filter time parameter</param>
        /// <param name="diagnostics">DI diagnostics parameter</param>
        /// <param name="autoReset">DI auto reset parameter</param>
        /// <param name="error">DI error parameter</param>
        /// <param name="commonDiagnostic">DI common diagnostic parameter</param>
        /// <param name="ready">DI ready parameter</param>
        public HardwareInput(OutputSelectorParameter outputSelector, ISafetyParameter activate, InputSelectorParameter reset, ISafetyParameter discrepancyTime, ISafetyParameter mode, ISafetyParameter filterTime, ISafetyParameter diagnostics, ISafetyParameter autoReset, ISafetyParameter error, ISafetyParameter commonDiagnostic, ISafetyParameter ready)
            : base(outputSelector, activate, reset, ready)
        {
            DiscrepancyTimeParameter = discrepancyTime;

            ModeParameter = mode;
            if (ModeParameter != null)
            {
                // Mode changes alter IsEnabled and validation, so listen here; Dispose detaches
                // the same handler, and a null mode means there is no subscription.
                ModeParameter.ParameterValueChanged += OnModeValueChanged;
            }

            FilterTimeParameter = filterTime;
            if (FilterTimeParameter != null)
            {
                // A filter time edit can add or clear a warning, so validation properties are
                // refreshed on each change.
                FilterTimeParameter.ParameterValueChanged += OnFilterTimeParameter_ParameterValueChanged;
            }

            AutoResetParameter = autoReset;

            DiagnosticsParameter = diagnostics;

            ErrorParameter = error;

            CommonDiagnosticsParameter = commonDiagnostic;
        }

        /// <summary>
        /// Raised after every mode change, following the IsEnabled notification, for listeners
        /// outside this class.
        /// </summary>
        internal event EventHandler InputModeChanged;

        /// <summary>
        /// Gets the Hardware Input type.
        /// </summary>
        public override string Type
        {
            get { return "SHIS"; }
        }

        /// <summary>
        /// Gets DI discrepancy time parameter.
        /// </summary>
        public ISafetyParameter DiscrepancyTimeParameter { get; private set; }

        /// <summary>
        /// Gets DI mode parameter.
        /// </summary>
        public ISafetyParameter ModeParameter { get; private set; }

        /// <summary>
        /// Gets DI filter time parameter.
        /// </summary>
        public ISafetyParameter FilterTimeParameter { get; private set; }

        /// <summary>
        /// Gets DI auto reset parameter.
        /// </summary>
        public ISafetyParameter AutoResetParameter { get; private set; }

        /// <summary>
        /// Gets DI diagnostics parameter.
        /// </summary>
        public ISafetyParameter DiagnosticsParameter { get; private set; }

        /// <summary>
        /// Gets DI error parameter.
        /// </summary>
        public ISafetyParameter ErrorParameter { get; private set; }

        /// <summary>
        /// Gets DI common diagnostic parameter.
        /// </summary>
        public ISafetyParameter CommonDiagnosticsParameter { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is a filter time warning.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has a filter time warning; otherwise, <c>false</c>.
        /// </value>
        public bool HasFilterTimeWarning { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is a mode warning.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has a mode warning; otherwise, <c>false</c>.
        /// </value>
        public bool HasModeWarning { get; set; }

        /// <summary>
        /// Dispose the Hardware Input instance.
        /// </summary>
        public override void Dispose()
        {
            // Detach handlers before base disposal so no mode or filter time event reaches a
            // half-disposed input.
            if (ModeParameter != null)
            {
                ModeParameter.ParameterValueChanged -= OnModeValueChanged;
            }

            if (FilterTimeParameter != null)
            {
                FilterTimeParameter.ParameterValueChanged -= OnFilterTimeParameter_ParameterValueChanged;
            }

            base.Dispose();
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:HardwareInput"/> is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public override bool IsEnabled
        {
            get
            {
                if (ModeParameter != null)
                {
                    // Mode 0 means disabled; any other mode counts as enabled. Without a mode
                    // parameter the input is always enabled.
                    return ModeParameter.Value.AsInt != 0;
                }

                return true;
            }

            // Intentionally ignores writes; the enabled state follows the mode parameter only and
            // cannot be set from here.
            set
            {
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="HardwareInput"/> can be enabled or disabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the mode is != null; otherwise, <c>false</c>.
        /// </value>
        public override bool CanDisable
        {
            get
            {
                // Only an input with a mode parameter can be switched off, matching IsEnabled
                // returning true when the mode is null.
                return ModeParameter != null;
            }
        }

        /// <summary>
        /// Validate the Hardware Input parameters.
        /// </summary>
        /// <returns>True if valid; otherwise, false</returns>
        internal override bool Validate()
        {
            // Base warnings are kept, and the warning flags below are reset so results from a
            // previous run don't stick.
            var isValid = base.Validate();

            HasFilterTimeWarning = false;
            HasModeWarning = false;
            // This method dereferences ModeParameter and FilterTimeParameter directly, so both
            // must be non-null when it is called.
            switch (ModeParameter.Value.AsInt)
            {
                case (int)HardwareInputMode.ExternalContPs:
                    if (FilterTimeParameter.Value.AsInt != FilterTimeValueForOneMillisecond)
                    {
                        AddWarning(string.Format(System.Globalization.CultureInfo.CurrentCulture, SR.ValidateExternalModeFilterTime, OutputParameter.ContextCaption));
                        HasFilterTimeWarning = true;
                        isValid = false;
                    }

                    break;
                case (int)HardwareInputMode.InternalPulsedPs:
                    if (FilterTimeParameter.Value.AsInt != FilterTimeValueForOneMillisecond)
                    {
                        AddWarning(string.Format(System.Globalization.CultureInfo.CurrentCulture, SR.ValidatePulsedModeFilterTime, OutputParameter.ContextCaption));
                        HasFilterTimeWarning = true;
                        isValid = false;
                    }

                    break;
            }

            // Despite its name, modeEnabled is true when the mode is None. Being connected with
            // mode None, or unconnected with a mode set, are both warned about.
            var connected = OutputParameter.SelectedInputParameters.Any();
            var modeEnabled = ModeParameter.Value.AsInt == (int)HardwareInputMode.Disabled;

            if (connected && modeEnabled)
            {
                AddWarning(string.Format(System.Globalization.CultureInfo.CurrentCulture, SR.HardwareInput_ValidateConnectedAndModeEnabled, OutputParameter.ContextCaption));
                HasModeWarning = true;
                isValid = false;
            }

            if (!connected && !modeEnabled)
            {
                AddWarning(string.Format(System.Globalization.CultureInfo.CurrentCulture, SR.HardwareInput_ValidateDisconnectedAndModeDisabled, OutputParameter.ContextCaption));
                HasModeWarning = true;
                isValid = false;
            }

            // Mixing safe and non-safe connections is reported using the selector's own message.
            if (!OutputParameter.ValidateSafeWithNonSafe())
            {
                AddWarning(OutputParameter.WarningMessage);
                isValid = false;
            }

            // Notify after every flag has its final value, so bound views never see a partial
            // state.
            RaisePropertyChanged(() => HasFilterTimeWarning);
            RaisePropertyChanged(() => HasModeWarning);

            return isValid;
        }

        /// <summary>
        /// Called when [mode value changed].
        /// </summary>
        private void OnModeValueChanged(object sender, OptionViewCommon.Events.ParameterValueChangedEventArgs e)
        {
            RaisePropertyChanged(() => IsEnabled);
            InputModeChanged?.Invoke(this, new EventArgs());
            // A mode change can toggle both the filter time and the connection warnings, so
            // validation is refreshed too.
            RaiseValidationPropertiesChanged();
        }

        /// <summary>
        /// Called when [Filter time parameter value changed].
        /// </summary>
        private void OnFilterTimeParameter_ParameterValueChanged(object sender, OptionViewCommon.Events.ParameterValueChangedEventArgs e)
        {
            RaiseValidationPropertiesChanged();
        }

        /// <summary>
        /// Gets the Hardware Input parameters.
        /// </summary>
        /// <value>
        /// The Hardware Input parameters.
        /// </value>
        public override System.Collections.Generic.IEnumerable<ISafetyParameter> Parameters
        {
            get
            {
                // Only these parameters are exposed; mode, filter time, discrepancy time and auto
                // reset are left out of this list.
                return
                    new[] { OutputParameter, ResetParameter, DiagnosticsParameter, ErrorParameter, CommonDiagnosticsParameter };
            }
        }
    }
}
