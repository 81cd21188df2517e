/*
 * SHOS output, which extends the base with a force-to-safe selector, a status output selector and
 * a common diagnostics parameter. The constructor points the input, FTS and status selectors'
 * Context at this instance. It also subscribes to FTS value changes and to changes in the status
 * selection list, and both raise ValidationPropertiesChanged. IsEnabled is stored in the input
 * selector's value, where 0.001 marks the output as disabled. Validate adds warnings for
 * inconsistent links and disallowed addresses, and it copies them onto the affected parameters'
 * WarningMessage.
 */
using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace FenveZa.Virgo.Views.Options.SafetyViews.BoundaryOutputs
{
    /// <summary>
    /// Represents SHOS output
    /// </summary>
    public class HardwareOutput : BoundaryOutput
    {
        #region Fields

        private const double So1StatusAddress = 6.023;
        private const double So2StatusAddress = 6.024;

        #endregion Fields

        #region Properties

        public InputSelectorParameter FtsParameter { get; private set; }

        public ISafetyParameter CommonDiagnosticsParameter { get; private set; }

        public OutputSelectorParameter StatusParameter { get; private set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// The FTS, status and input selectors may be null; each is wired up only when it is
        /// present. The diagnostics, activate and ready parameters are stored as given.
        /// </summary>
        public HardwareOutput(InputSelectorParameter inputSelector, ISafetyParameter activate, InputSelectorParameter reset, InputSelectorParameter ftsSelector, OutputSelectorParameter status, ISafetyParameter commonDiagnostics, ISafetyParameter ready)
            : base(inputSelector, activate, reset, ready)
        {
            FtsParameter = ftsSelector;
            StatusParameter = status;
            CommonDiagnosticsParameter = commonDiagnostics;
            if (inputSelector != null)
            {
                inputSelector.Context = this;
            }
            if(FtsParameter!=null)
            {
                FtsParameter.Context = this;
            }
            if (StatusParameter != null)
            {
                StatusParameter.Context = this;
                StatusParameter.SelectedListChanged += OnStatusParameter_SelectedListChanged;
            }
            if(FtsParameter != null)
            {
                FtsParameter.ParameterValueChanged += OnFtsParameter_ParameterValueChanged;
            }
        }

        #endregion Constructors

        #region OverridenMethods

        /// <inheritdoc/>
        public override string Type => "SHOS";
        /// <summary>
        /// Reads InputParameter without a null check, so it requires an input selector. A value of
        /// 0.001 means disabled and any other value means enabled; enabling writes 0.000. Example:
        /// the value is 0.001, so the getter returns false; setting true writes 0.000, and the
        /// getter then returns true. A change notification is raised only when a value is actually
        /// written.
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
                    // Returns the FTS selector to its default on every disable request, even when
                    // the output was already disabled.
                    FtsParameter?.DefaultValue();
                }
            }
        }

        public override bool CanDisable => true;

        public override void Dispose()
        {
            base.Dispose();
            if (FtsParameter != null)
            {
                FtsParameter.ParameterValueChanged -= OnFtsParameter_ParameterValueChanged;
            }
            if (StatusParameter != null)
            {
                StatusParameter.SelectedListChanged -= OnStatusParameter_SelectedListChanged;
            }
        }
        /// <summary>
        /// Starts from the base result with empty lists. Each failing check adds to WarningMessages
        /// and sets isValid false. Several checks write InputParameter.WarningMessage, so when more
        /// than one fails, the parameter keeps only the last text while the list keeps all of them.
        /// </summary>
        internal override bool Validate()
        {
            bool isValid = base.Validate();
            // Clears the input selector's warning from an earlier run before the checks below may
            // set it again.
            InputParameter.WarningMessage = null;
            // A force-to-safe source is linked, but the output itself has no input source.
            if (FtsParameter != null && FtsParameter.CurrentDynamicInput != null && InputParameter != null && InputParameter.CurrentDynamicInput == null)
            {
                string warningText = string.Format(SR.ValidateWhenForceToSafeConnected, InputParameter.ContextCaption);
                AddWarning(warningText);
                InputParameter.WarningMessage = warningText;
                isValid= false;
            }
            if(StatusParameter != null)
            {
                // Clears the status selector's own warning before this run.
                StatusParameter.WarningMessage = null;
                if (InputParameter != null)
                {
                    // A status output has been selected, but there is no input source driving this
                    // output.
                    if (StatusParameter.SelectedInputParameters.Any() && InputParameter.CurrentDynamicInput == null)
                    {
                        string warningText = string.Format(SR.ValidateWhenStatusOutputConnected, StatusParameter.Caption, InputParameter.ContextCaption);
                        AddWarning(warningText);
                        InputParameter.WarningMessage = warningText;
                        isValid = false;
                    }
                    if (StatusParameter.SelectedInputParameters.Any())
                    {
                        foreach (var item in StatusParameter.SelectedInputParameters)
                        {
                            // Truncation keeps only the integer part of the address, so 85.104
                            // becomes 85. Every selected parameter at 85.x on a parent device
                            // whose version is below 107000 is flagged and gets the warning on its
                            // own WarningMessage.
                            if (Math.Truncate((double)item.Address) == 85 && InputParameter.ParentDevice.Version.Value < 107000L)
                            {
                                string warning = string.Format(SR.WarningMessage_ReservedOutput, StatusParameter.Caption);
                                AddWarning(warning);
                                item.WarningMessage = warning;
                                isValid = false;
                            }
                        }
                    }
                }
                // When ValidateSafeWithNonSafe fails, the status selector's WarningMessage is
                // copied into the list, so that check has to leave its text there.
                if (!StatusParameter.ValidateSafeWithNonSafe())
                {
                    AddWarning(StatusParameter.WarningMessage);
                    isValid = false;
                }                          
            }
            // The input source's address is compared as a number, so any source below 7 (for
            // example 6.023) is reported as an invalid output.
            if (InputParameter != null && InputParameter.CurrentDynamicInput != null && InputParameter.CurrentDynamicInput.Address < 7)
            {
                string warningText = string.Format(SR.WarningMessage_InvalidOutput, InputParameter.CurrentDynamicInput.Caption);
                AddWarning(warningText);
                InputParameter.WarningMessage = warningText;
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// The status selector is listed only when it exists. FTS and diagnostics are listed even
        /// when they are null, so consumers may receive null entries. The order is input, FTS,
        /// status (if any), then diagnostics.
        /// </summary>
        public override IEnumerable<ISafetyParameter> Parameters
        {
            get
            {
                if (StatusParameter == null)
                {
                    return new ISafetyParameter[] { InputParameter, FtsParameter, CommonDiagnosticsParameter };
                }
                else
                {
                    return new ISafetyParameter[] { InputParameter, FtsParameter, StatusParameter, CommonDiagnosticsParameter };
                }
            }
        }

        #endregion OverridenMethods

        #region EventHandlers

        /// <summary>
        /// A change of the FTS source affects the first check in Validate, so listeners are asked
        /// to revalidate.
        /// </summary>
        private void OnFtsParameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            RaiseValidationPropertiesChanged();
        }

        /// <summary>
        /// Adding or removing a status selection affects the status checks in Validate.
        /// </summary>
        private void OnStatusParameter_SelectedListChanged(object sender, EventArgs e)
        {
            RaiseValidationPropertiesChanged();
        }

        #endregion EventHandlers
    }
}
