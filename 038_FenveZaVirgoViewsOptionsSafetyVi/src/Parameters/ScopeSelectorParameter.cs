/*
 * A selector whose value picks a scope input, matched by address. The candidates are one fixed
 * disabled entry at 0.001 and a dynamic list refreshed by UpdateSelections. The resolved entry
 * drives the documentation text and the warning pair. WarningMessage and WarningToolTip are
 * cleared when the value matches a fixed or dynamic entry or equals zero, and filled in otherwise.
 * Warnings are recomputed at construction, when the dynamic list changes and when the parameter's
 * value changes.
 */
using NLog;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;

using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Selections;
using FenveZa.Virgo.Views.Options.SafetyViews.Extensions;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters
{
    public class ScopeSelectorParameter : SafetyParameter
    {
        private string _warningMessage;
        private string _warningToolTip;
        internal ScopeSelectorParameter(string parameterName, IParameters data, object context)
            : base(parameterName, data, context)
        {
            // Both collections are assigned before UpdateWarnings, because it reads them through
            // CurrentFixedInput and CurrentDynamicInput.
            FixedInputs = CreateFixedInputs();
            DynamicInputs = new ObservableCollection<ISafetyParameter>();
            UpdateWarnings();
        }

        public IEnumerable<FixedInput> FixedInputs { get; }

        public ObservableCollection<ISafetyParameter> DynamicInputs { get; }

        public string WarningMessage
        {
            get { return _warningMessage; }

            private set
            {
                if (_warningMessage != value)
                {
                    _warningMessage = value;
                    RaisePropertyChanged("WarningMessage");
                }
            }
        }
        
        public string WarningToolTip
        {
            get { return _warningToolTip; }

            private set
            {
                if (_warningToolTip != value)
                {
                    _warningToolTip = value;
                    RaisePropertyChanged("WarningToolTip");
                }
            }
        }

        /// <summary>
        /// The first entry whose Address equals Value wins, and the result is null when none
        /// matches.
        /// </summary>
        internal ISafetyParameter CurrentDynamicInput => DynamicInputs.FirstOrDefault(f => f.Address == Value);

        internal FixedInput CurrentFixedInput => FixedInputs.FirstOrDefault(f => f.Address == Value);

        internal void UpdateSelections(IEnumerable<ISafetyParameter> scopeInputs)
        {
            Logger.Debug("Updating selections for parameter {0}", FullContextCaption);
            string selectionName = "selections for " + FullContextCaption;
            // Warnings are recomputed and Value is re-announced only when the list really changed.
            // Raising Value lets bindings re-resolve the selection against the new list even
            // though the value itself is the same.
            bool selectionsChanged = DynamicInputs.UpdateParametersToMatch(scopeInputs, selectionName, Logger);
            if (selectionsChanged)
            {
                UpdateWarnings();
                this.RaisePropertyChanged("Value");
            }
        }

        protected override void RaiseParameterValueChanged(PValue newValue)
        {
            // Warnings are recomputed before the base change notice, so its listeners see the
            // recomputed warning state.
            UpdateWarnings();
            base.RaiseParameterValueChanged(newValue);
        }

        public override string DocumentationValueDescription
        {
            get
            {
                var selectedParameter = CurrentDynamicInput;
                if (selectedParameter != null)
                {
                    return selectedParameter.ContextCaption;
                }
                // A value that matches neither a dynamic nor a fixed input, such as zero, is
                // described by the value itself.
                return CurrentFixedInput?.ContextCaption ?? Value.ToString();
            }
        }

        /// <summary>
        /// The disabled entry sits at 0.001, apart from 0. Zero has no entry, so UpdateWarnings
        /// handles it separately and the description shows the value itself.
        /// </summary>
        private List<FixedInput> CreateFixedInputs()
        {
            var list = new List<FixedInput>()
            {
                new FixedInput(0.001m, SR.InputSelector_Disabled_Caption, SR.InputSelector_Disabled_Tooltip)
            };
            return list;
        }

        private void UpdateWarnings()
        {
            var remoteSelection = CurrentFixedInput;
            if (remoteSelection != null)
            {
                WarningMessage = null;
                WarningToolTip = null;
                return;
            }

            var localSelection = CurrentDynamicInput;
            if (localSelection != null)
            {
                WarningMessage = null;
                WarningToolTip = null;
                return;
            }

            // Zero raises no warning even though no entry has that address. Example: value 7 with
            // no dynamic input at address 7 gets the invalid-value warning, while value 0.001
            // matches the fixed entry and clears it.
            if (Value.AsDecimal == 0.000m)
            {
                WarningMessage = null;
                WarningToolTip = null;
                return;
            }

            WarningMessage = string.Format(SR.WarningMessage_InvalidParameterValue, FullContextCaption, Value);
            WarningToolTip = SR.InputSelector_Warning_InvalidValue_Tooltip;
        }

        #region Logging

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion
    }
}
