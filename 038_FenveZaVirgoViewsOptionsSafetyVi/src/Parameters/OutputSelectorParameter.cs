/*
 * An output selector that tracks which input selectors point at it. UpdateSelections first works
 * out the permitted inputs. These come from an override list filled through AddParameterOverrides
 * or AddToOverrideList, or by default from inputs in another context plus boundary inputs and
 * outputs. It then keeps as selected those whose value equals this parameter's number, syncs both
 * observable collections, and raises SelectedListChanged when the selection changes. A change to
 * OnlineValue is forwarded to every connection, including InternalConnection. The validation and
 * caption members all read the current selection.
 */
using System;
using NLog;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;


using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyViews.Extensions;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.BoundaryOutputs;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters
{
    public class OutputSelectorParameter : SafetyParameter
    {
        private string _warningMessage;
        /// <summary>
        /// An empty list means the default filtering applies. A null entry means no inputs are
        /// permitted. Any other content replaces the default set entirely, until ClearOverrideList
        /// runs.
        /// </summary>
        private List<InputSelectorParameter> _overridePermittedInputs = new List<InputSelectorParameter>();

        public OutputSelectorParameter(string parameterName, IParameters data, object context)
            : base(parameterName, data, context)
        {
            SelectedInputParameters = new ObservableCollection<InputSelectorParameter>();
            PermittedInputParameters = new ObservableCollection<InputSelectorParameter>();
        }

        public event EventHandler SelectedListChanged;

        public ObservableCollection<InputSelectorParameter> SelectedInputParameters { get; private set; }

        public ObservableCollection<InputSelectorParameter> PermittedInputParameters { get; private set; }

        public string WarningMessage
        {
            get { return _warningMessage; }
            set
            {
                if (_warningMessage != value)
                {
                    _warningMessage = value;
                    RaisePropertyChanged("WarningMessage");
                }
            }
        }

        /// <summary>
        /// This connection is added to SafetyConnections and therefore receives online-value
        /// notices. It is not in SelectedInputParameters, so it is left out of captions and
        /// validation.
        /// </summary>
        internal InputSelectorParameter InternalConnection { get; set; }

        public override string DocumentationValueDescription
        {
            get { return ConcatenateConnectionCaptions(Environment.NewLine); }
        }

        public string InputsTabValueDescription
        {
            get { return ConcatenateConnectionCaptions(", "); }
        }

        public override IEnumerable<ISafetyParameter> SafetyConnections
        {
            get
            {
                // With no internal connection, the live selected collection itself is returned.
                // Otherwise the result is a snapshot list with the internal connection appended.
                if (InternalConnection == null)
                    return SelectedInputParameters;
                var list = new List<ISafetyParameter>(SelectedInputParameters);
                list.Add(InternalConnection);
                return list;
            }
        }

        public override PValue OnlineValue
        {
            get
            {
                return base.OnlineValue;
            }
            set
            {
                // Setting an equal value does nothing, so connected inputs are re-notified only on
                // a real change.
                if (value == base.OnlineValue)
                    return;

                base.OnlineValue = value;

                if (SafetyConnections != null)
                {
                    foreach (var connection in SafetyConnections)
                    {
                        connection.RaiseOnlineValueChanged();
                    }
                }
            }
        }
        /// <summary>
        /// Overrides default permitted inputs with a different list.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="outputs"></param>
        /// <param name="defaultExcludeType"></param>
        public void AddParameterOverrides<T>(ObservableCollection<T> outputs,
            string defaultExcludeType = "SINOS")
        {
            var earlierOutputSelector = this;

            // With no outputs and an empty override list, a single null entry is added, which
            // UpdateSelections reads as "permit nothing". If the list already has entries, an
            // empty collection leaves it untouched and a null one returns early.
            if (outputs == null || outputs.Count == 0)
            {
                if (earlierOutputSelector != null && earlierOutputSelector.IsOverrideListEmpty())
                {
                    earlierOutputSelector?.AddToOverrideList(null);
                    return;
                }
            }

            if (outputs == null)
                return;

            // Only items that are a BoundaryOutput and whose Type differs from defaultExcludeType
            // ("SINOS" unless given) add their InputParameter, and all other items are skipped.
            // Calls accumulate, so the same input can be added twice unless ClearOverrideList runs
            // in between.
            foreach (var item in outputs)
            {
                BoundaryOutput bp = item as BoundaryOutput;
                if (bp != null && bp.Type != defaultExcludeType)
                {
                    earlierOutputSelector?.AddToOverrideList(bp.InputParameter);
                }
            }
        }

        public bool IsOverrideListEmpty()
        {
            return _overridePermittedInputs.Count == 0;
        }

        public void AddToOverrideList(InputSelectorParameter parameter)
        {
            // Null is accepted here and acts as the "permit nothing" marker.
            _overridePermittedInputs.Add(parameter);
        }

        public void ClearOverrideList()
        {
            _overridePermittedInputs.Clear();
        }

        #region Logging

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        internal void UpdateSelections(IEnumerable<InputSelectorParameter> latestInputSelectors)
        {
            Logger.Debug("Updating input selectors for parameter {0}", ContextCaption);

            ParameterNumber parameterStateNumber = new ParameterNumber(this);
            // An input selector whose Value equals this PValue counts as connected to this output.
            PValue thisParameterNumberAsPvalue = parameterStateNumber.ToPValue();

            List<InputSelectorParameter> permittedInputs;

            if (_overridePermittedInputs.Count > 0)
            {
                // A null entry in the override list means no inputs are permitted
                if (_overridePermittedInputs.Where(p => p == null).Any())
                {
                    permittedInputs = new List<InputSelectorParameter>();
                }
                else
                {
                    // The override list itself is used, not a copy.
                    permittedInputs = _overridePermittedInputs;
                }
            }
            else
            {
                // This default filter drops inputs in this parameter's own context unless they are
                // boundary inputs or outputs. latestInputSelectors is read only on this path, so a
                // null argument throws only when no override is set.
                permittedInputs = latestInputSelectors.Where(p =>
                        p.Context != this.Context ||
                        p.IsBoundaryInput ||
                        p.IsBoundaryOutput)
                    .ToList();
            }

            // The query is deferred and only evaluated inside UpdateParametersToMatch. Example: if
            // this parameter's number is 12 and two permitted inputs hold value 12, both become
            // selected.
            var selectedItems = permittedInputs.Where(p => p.Value == thisParameterNumberAsPvalue);

            string selectedName = "selected list for " + ContextCaption;
            string permittedName = "permitted list for " + ContextCaption;

            // The selected list is synced and announced before the permitted list, so
            // SelectedListChanged handlers see the new selection while PermittedInputParameters
            // still holds the previous set.
            bool selectedListChanged = SelectedInputParameters.UpdateParametersToMatch(selectedItems, selectedName, Logger);
            if (selectedListChanged)
            {
                SelectedListChanged?.Invoke(this, new EventArgs());
            }
            PermittedInputParameters.UpdateParametersToMatch(permittedInputs, permittedName, Logger);

            // Both description strings come from SelectedInputParameters, so they are announced
            // after every update, changed or not.
            RaisePropertyChanged("DocumentationValueDescription");
            RaisePropertyChanged("InputsTabValueDescription");
        }

        internal bool ValidateSafeWithNonSafe()
        {
            // An empty selection counts as valid. Otherwise at least one selected input must share
            // this parameter's SafeType. If none does, WarningMessage is set and false is
            // returned. A passing call does not clear an earlier warning.
            if (SelectedInputParameters.Count > 0)
            {
                bool isSafeConnected = false;

                foreach (InputSelectorParameter parameter in SelectedInputParameters)
                {
                    if (parameter.SafeType == this.SafeType)
                    {
                        isSafeConnected = true;
                        break;
                    }
                }

                if (!isSafeConnected)
                {
                    this.WarningMessage = string.Format(SR.ValidateNotSafeConnected, Caption);
                    return false;
                }
            }
            return true;
        }

        internal bool OnlySystemResetConnected()
        {
            bool result = false;

            // The result is true only when exactly one input is selected and its Name is
            // "GlobalResetInSource". Zero or several selected inputs give false.
            if (this.SelectedInputParameters.Count == 1)
            {
                result = this.SelectedInputParameters.First().Name == "GlobalResetInSource";
            }

            return result;
        }

        /// <summary>
        /// An empty selection gives an empty string. Example: inputs captioned A and B give "A, B"
        /// for the inputs tab, and A and B on separate lines for documentation.
        /// </summary>
        private string ConcatenateConnectionCaptions(string separator)
        {
            var connectionCaptions = new List<string>();

            foreach (var selectedInput in SelectedInputParameters)
            {
                connectionCaptions.Add(selectedInput.ContextCaption);
            }

            return string.Join(separator, connectionCaptions);
        }
    }
}
