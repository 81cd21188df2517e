/*
 * SNOS or SINOS output, which adds a force-to-safe selector, a divisor, an FSoE module id
 * parameter and a bit-0 selector to the base. The type name is chosen from the activate
 * parameter's name. IsEnabled uses the same convention as the SHOS output, where 0.001 in the
 * input selector means disabled. Changes to the FTS and divisor parameters raise
 * ValidationPropertiesChanged. Validate checks these links and which input source addresses are
 * allowed. It collects all warnings in the list but writes only the last one (or null) to the
 * input selector's WarningMessage.
 */
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Contracts;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Globalization;

namespace FenveZa.Virgo.Views.Options.SafetyViews.BoundaryOutputs
{
    /// <summary>
    /// Represents SNOS output
    /// </summary>
    public class NetworkOutput : BoundaryOutput
    {
        private const double SafetyNetworkConfigurationMenu = 7;
        private const double PrimaryPositionAddress = 3.001;
        private const double PrimarySpeedAddress = 3.003;
        private const double AlarmPresentAddress = 6.021;
        private const double StoStatusAddress = 6.022;
        private const double So1StatusAddress = 6.023;
        private const double So2StatusAddress = 6.024;
        private const double Nand1DemandAddress = 66.021;
        private const double Snos2Bit7Address = 85.104;
        /// <summary>
        /// Compared with the module id parameter read as an integer; 0x222 is 546 in decimal.
        /// </summary>
        private const int FsoeProfileModuleId = 0x222;
        /// <summary>
        /// Gets the FTS paramete
        /// </summary>
        public InputSelectorParameter FtsParameter { get; private set; }

        public ISafetyParameter CommonDiagnosticsParameter { get; private set; }

        public ISafetyParameter DivisorParameter { get; }
        public ISafetyParameter FsoeModIdParameter { get; }
        public InputSelectorParameter Snos1Bit0Parameter { get; }

        /// <summary>
        /// The divisor, module id and bit-0 parameters are optional and default to null. Only FTS
        /// and divisor changes are subscribed. Unlike SHOS, no parameter Context is set here.
        /// </summary>
        public NetworkOutput(InputSelectorParameter inputSelector, ISafetyParameter activate, InputSelectorParameter reset, InputSelectorParameter ftsSelector, ISafetyParameter commonDiagnostics, ISafetyParameter ready, ISafetyParameter divisorParameter = null, ISafetyParameter fsoeModId = null, InputSelectorParameter snos0Bit0 = null)
            : base(inputSelector, activate, reset, ready)
        {
            FtsParameter = ftsSelector;
            CommonDiagnosticsParameter = commonDiagnostics;
            DivisorParameter = divisorParameter;
            FsoeModIdParameter = fsoeModId;
            Snos1Bit0Parameter = snos0Bit0;
            if (FtsParameter != null)
            {
                FtsParameter.ParameterValueChanged += OnFtsParameter_ParameterValueChanged;
            }
            if(DivisorParameter != null)
            {
                DivisorParameter.ParameterValueChanged += OnDivisorParameter_ParameterValueChanged;
            }
        }

        /// <inheritdoc/>
        public override string Type
        {
            get
            {
                // The prefix test ignores case under the invariant culture, so "snos1" and "SNOS1"
                // both give SNOS and any other name gives SINOS. It requires a non-null activate
                // parameter.
                if (!ActivateParameter.Name.StartsWith("SNOS", true, CultureInfo.InvariantCulture))
                {
                    return "SINOS";
                }
                return "SNOS";
            }                
        }

        /// <summary>
        /// Same convention as SHOS: 0.001 means disabled and enabling writes 0.000. Notifications
        /// are raised only on a real change, and disabling always resets FTS to its default.
        /// InputParameter must be non-null.
        /// </summary>
        public override bool IsEnabled
        {
            get
            {
                return InputParameter.Value != 0.001m;
            }
            set
            {
                void updateProperty()
                {
                    RaisePropertyChanged(() => IsEnabled);
                }
                if (value)
                {
                    if (InputParameter.Value == 0.001m)
                    {
                        InputParameter.Value = 0.000m;
                        updateProperty();
                    }
                }
                else
                {
                    if (InputParameter.Value != 0.001m)
                    {
                        InputParameter.Value = 0.001m;
                        updateProperty();
                    }
                    FtsParameter?.DefaultValue();
                }
            }
        }

        public override bool CanDisable => true;

        /// <summary>
        /// The divisor is listed even when null. The module id and bit-0 parameters are not listed.
        /// </summary>
        public override IEnumerable<ISafetyParameter> Parameters
        {
            get
            {
                return new ISafetyParameter[] { InputParameter, FtsParameter, DivisorParameter, CommonDiagnosticsParameter };
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            if(FtsParameter != null)
            {
                FtsParameter.ParameterValueChanged -= OnFtsParameter_ParameterValueChanged;
            }
            if(DivisorParameter != null)
            {
                DivisorParameter.ParameterValueChanged -= OnDivisorParameter_ParameterValueChanged;
            }
        }
        /// <summary>
        /// Holds a single warning variable, so each later failing check replaces the earlier text.
        /// At the end that last text, or null when nothing failed, is written to
        /// InputParameter.WarningMessage, while every warning stays in the list.
        /// </summary>
        internal override bool Validate()
        {
            bool isValid = base.Validate();
            string warning = null;            
            if (FtsParameter != null && FtsParameter.CurrentDynamicInput != null && InputParameter != null && InputParameter.CurrentDynamicInput == null)
            {
                warning = string.Format(SR.ValidateWhenForceToSafeConnected, InputParameter.ContextCaption);
                AddWarning(warning);
                isValid = false;
            }
            // A positive divisor needs an input source; without one the divisor is reported.
            if (DivisorParameter != null && DivisorParameter.Value > 0 && InputParameter != null && InputParameter.CurrentDynamicInput == null)
            {
                warning = string.Format(SR.ValidateSafeIntDivisor, DivisorParameter.ContextCaption);
                AddWarning(warning);
                isValid = false;
            }

            // Only sources below address 7 are restricted. Primary position (3.001) and primary
            // speed (3.003) are always allowed.
            if (InputParameter != null && InputParameter.CurrentDynamicInput != null && InputParameter.CurrentDynamicInput.Address < 7 && InputParameter.CurrentDynamicInput.Address != PrimaryPositionAddress && InputParameter.CurrentDynamicInput.Address != PrimarySpeedAddress)
            {
                // The alarm-present source 6.021 is accepted only on the input whose own address
                // is 85.104. On that input, the module id must equal 0x222 and the bit-0 selector
                // must hold 66.021. Both parameters are read without null checks on this path. Any
                // other input gets an invalid-output warning.
                if (InputParameter.CurrentDynamicInput.Address == AlarmPresentAddress)
                {
                    if (InputParameter.Address == Snos2Bit7Address)
                    {
                        if (FsoeModIdParameter.Value.AsInt != FsoeProfileModuleId)
                        {
                            warning = string.Format(SR.WarningMessage_FsoeProfile, InputParameter.CurrentDynamicInput.Caption, SR.WarningMessage_SetFsoeIO);
                            AddWarning(warning);
                            isValid = false;
                        }
                        if(Snos1Bit0Parameter.Value.AsDouble != Nand1DemandAddress)
                        {
                            warning = string.Format(SR.WarningMessage_FsoeProfile, InputParameter.CurrentDynamicInput.Caption, SR.WarningMessage_SetNand1);
                            AddWarning(warning);
                            // Only this failure also marks the bit-0 selector itself.
                            Snos1Bit0Parameter.WarningMessage = warning;
                            isValid = false;
                        }
                    }
                    else
                    {
                        warning = string.Format(SR.WarningMessage_InvalidOutput, InputParameter.CurrentDynamicInput.Caption);
                        AddWarning(warning);
                        isValid = false;
                    }
                }
                else if (InputParameter.ParentDevice.Version.Value < 1070000L || (InputParameter.CurrentDynamicInput.Address != StoStatusAddress && InputParameter.CurrentDynamicInput.Address != So1StatusAddress && InputParameter.CurrentDynamicInput.Address != So2StatusAddress))
                {
                    // Reached for any other source below 7. It warns when the device version is
                    // below 1070000 or when the source is not 6.022, 6.023 or 6.024. Example:
                    // 6.022 passes on version 1070000 but warns on 1069999, and 5.001 always
                    // warns.
                    warning = string.Format(SR.WarningMessage_ReservedOutput, InputParameter.CurrentDynamicInput.Caption);
                    AddWarning(warning);
                    isValid = false;
                }
            }
            // Writes the last warning, or null, unconditionally, which also clears any text left
            // by an earlier run.
            InputParameter.WarningMessage = warning;
            if (isValid) { if (InputParameter?.WarningMessage != null) { InputParameter.WarningMessage = null; } }
            return isValid;
        }

        #region EventHandlers
        /// <summary>
        /// The FTS source feeds the first check in Validate.
        /// </summary>
        private void OnFtsParameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            RaiseValidationPropertiesChanged();
        }
        /// <summary>
        /// The divisor value feeds the divisor check in Validate.
        /// </summary>
        private void OnDivisorParameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            RaiseValidationPropertiesChanged();
        }

        #endregion EventHandlers

    }
}
