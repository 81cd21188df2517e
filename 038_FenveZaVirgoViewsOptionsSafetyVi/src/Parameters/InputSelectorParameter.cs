using FenveZa.Common.Utils.General;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyViews.Extensions;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Properties;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Selections;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using NLog;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

#nullable enable

namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters
{
    /// <summary>
    /// View model for an option safety setup tool parameter that connects
    /// to an output and has a fixed list of selections.
    /// </summary>
    public class InputSelectorParameter : SafetyParameter
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private string? _warningMessage;


        private string? _warningToolTip;

        private OutputSelectorParameter? _internalConnection;
        private List<OutputSelectorParameter> _overridePermittedOutputs = new List<OutputSelectorParameter>();

        /// <summary>
        /// Called when creating a new <see cref="InputSelectorParameter"/>
        /// </summary>
        internal InputSelectorParameter(string parameterName, IParameters data, object context) : base(parameterName, data, context)
        {
            // FixedInputs must exist before UpdateWarnings runs, since the warning check reads
            // CurrentFixedInput. DynamicInputs starts empty, so any non-fixed value warns as
            // invalid until UpdateSelections fills it.
            this.FixedInputs = this.CreateFixedInputs(this.StructureType);
            this.DynamicInputs = new ObservableCollection<OutputSelectorParameter>();
            this.UpdateWarnings();
        }

        #region Data Source

        /// <summary>
        /// Gets the collection of possible fixed inputs the user can
        /// choose from when setting the parameter value.
        /// </summary>
        public IEnumerable<FixedInput> FixedInputs { get; }

        /// <summary>
        /// Gets the collection of possible dynamic inputs the user can
        /// choose from when setting the parameter value. These are other
        /// outputs within the safety configuration.
        /// </summary>
        public ObservableCollection<OutputSelectorParameter> DynamicInputs { get; }

        /// <summary>
        /// Gets the available dynamic input which matches the current source address
        /// as specified in the Value property. This will return
        /// a null reference if the current source address points to a fixed input instead.
        /// </summary>
        internal OutputSelectorParameter? CurrentDynamicInput => this.DynamicInputs.FirstOrDefault(f => f.Address == this.Value);

        /// <summary>
        /// Gets the fixed input which matches the current source address
        /// as specified in the Value property. This will return
        /// a null reference is the current source address points to a dynamic
        /// input instead.
        /// </summary>
        internal FixedInput? CurrentFixedInput => this.FixedInputs.FirstOrDefault(f => f.Address == this.Value);

        /// <summary>
        /// Gets the internal connection for this parameter which is used when the parameter is an override.
        /// In this case, the parameter itself is the destination so we need to store the source of the
        /// internal signal which is the input parameter.
        /// </summary>
        internal OutputSelectorParameter? InternalConnection
        {
            get { return this._internalConnection; }
            set
            {
                // The warning state depends on whether the value matches this connection, so it is
                // recomputed whenever the connection changes.
                this._internalConnection = value;
                this.UpdateWarnings();
            }
        }

        #endregion

        #region UI Properties

        /// <summary>
        /// Gets or sets the warning message display on the user interface when
        /// the input selector is not configured validly. This should be a very
        /// brief summary of the problem (compared to <see cref="WarningToolTip"/>).
        /// </summary>
        public string? WarningMessage
        {
            get { return this._warningMessage; }
            internal set
            {
                if (this._warningMessage != value)
                {
                    this._warningMessage = value;
                    this.RaisePropertyChanged(nameof(this.WarningMessage));
                }
            }
        }

        /// <summary>
        /// Gets the warning tooltip containing the detailed explaination for why the
        /// parameter is currently invalidly configured.
        /// </summary>
        public string? WarningToolTip
        {
            get { return this._warningToolTip; }
            private set
            {
                if (this._warningToolTip != value)
                {
                    this._warningToolTip = value;
                    this.RaisePropertyChanged(nameof(this.WarningToolTip));
                }
            }
        }

        /// <summary>
        /// Gets a description of the currently selected input.
        /// </summary>
        internal string? SelectionDescription
        {
            get
            {
                // A warning takes priority over the normal description. So a misconfigured input
                // shows the warning text wherever its description is displayed.
                if (!string.IsNullOrEmpty(this.WarningMessage))
                {
                    return this.WarningMessage;
                }

                var fixedInput = this.CurrentFixedInput;
                if (fixedInput != null)
                {
                    return fixedInput.SelectionDescription;
                }

                // The internal connection is checked before the dynamic inputs because an override
                // parameter's source may not be in DynamicInputs at all.
                if (this.InternalConnection != null && this.InternalConnection.Address == this.Value)
                {
                    return this.InternalConnection.ContextCaption;
                }

                var dynamicInput = this.CurrentDynamicInput;
                return dynamicInput?.ContextCaption;
            }
        }

        /// <summary>
        /// Gets a human readable description of the selection for documentation purposes.
        /// </summary>
        public override string DocumentationValueDescription
        {
            // SelectionDescription can be null when the value matches nothing and no warning is
            // set. The null-forgiving operator only silences the compiler; it does not guarantee a
            // non-null string.
            get { return this.SelectionDescription!; }
        }

        /// <summary>
        /// Gets a human readable description of the current connection,
        /// for use on the Outputs tab.
        /// </summary>
        public string? OutputsTabValueDescription
        {
            get
            {
                // SafetyConnections returns null rather than an empty sequence when there is no
                // source, so it is null-checked before FirstOrDefault.
                var connections = this.SafetyConnections;
                if (connections != null)
                {
                    var connection = connections.FirstOrDefault();
                    if (connection != null)
                    {
                        return connection.ContextCaption;
                    }
                }

                return null;
            }
        }

        #endregion

        #region ISafetyParameter

        /// <summary>
        /// Gets a  boolean value indicating if the selected value is
        /// within the valid range of possible inputs.
        /// </summary>
        public override bool IsValueValid
        {
            get
            {
                // Unassigned is listed as a fixed input but does not count as a valid value.
                // Disabled, Auto and System are valid, as is any matching dynamic input.
                return
                    this.CurrentDynamicInput != null ||
                    (this.CurrentFixedInput != null && this.CurrentFixedInput.Address != FixedInput.Unassigned);
            }
        }

        protected override void RaiseParameterValueChanged(PValue newValue)
        {
            // Warnings are refreshed before the base raises its notifications, so listeners see
            // warnings that match the new value.
            this.UpdateWarnings();
            base.RaiseParameterValueChanged(newValue);
        }

        /// <summary>
        /// Gets a collection of all connections the input has to anything else. This collection
        /// may contain no connections, or a single connection (the source parameter or value) but
        /// will never contain more than one item.
        /// </summary>
        public override IEnumerable<ISafetyParameter>? SafetyConnections
        {
            get
            {
                if (this.InternalConnection != null && this.InternalConnection.Address == this.Value)
                {
                    return new[] { this.InternalConnection };
                }

                ISafetyParameter? source = null;
                // For Unassigned there is no source. A fixed choice has a source only when it is
                // the System choice, which reports the system reset selector (possibly null if
                // none has been set).
                if (this.Value != FixedInput.Unassigned)
                {
                    if (this.CurrentFixedInput != null)
                    {
                        if (this.CurrentFixedInput is SystemFixedInput systemFixedInput)
                        {
                            source = systemFixedInput.SystemResetInputSelectorParameter;
                        }
                    }
                    else if (this.CurrentDynamicInput != null)
                    {
                        source = this.CurrentDynamicInput;
                    }

                    if (source != null)
                    {
                        return new[] { source };
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Gets a string showing the current live value of this input selector's source.
        /// </summary>
        public override string LiveValue
        {
            get
            {
                ISafetyParameter? source = null;
                if (this.InternalConnection != null && this.InternalConnection.Address == this.Value)
                {
                    source = this.InternalConnection;
                }
                else if (this.Value != 0M)
                {
                    source = this.IndirectValueSourceParameter;
                }

                return source == null ? "" : SafetyParameter.ValueToString(source, source.OnlineValue);

            }
        }

        /// <summary>
        /// Gets the underlying parameter that is the source for this input. This
        /// gets the source that the chain of connections end on, so can be used
        /// when wanting to know the real source of the input connection, rather
        /// than just the last parameter connected directly.
        /// For example, if this is a suppression state input, and the address is
        /// connected to the output of a compare, then the IndirectValueSourceParameter
        /// will point to the first input that the compare is using, or possibly
        /// to the system value if that input is also a reference to the system state.
        /// </summary>
        private ISafetyParameter IndirectValueSourceParameter
        {
            get
            {
                if (this.InternalConnection != null && this.InternalConnection.Address == this.Value)
                {
                    return this.InternalConnection;
                }

                // Following an input selector chains through to that selector's own source. The
                // result is the end of the chain, not the directly connected parameter. There is
                // no cycle guard, so two selectors sourcing each other would recurse without end.
                var sourceParam = this.SafetyConnections?.FirstOrDefault();
                if (sourceParam is InputSelectorParameter inputSelectorParameter)
                {
                    return inputSelectorParameter.IndirectValueSourceParameter;
                }

                // If there's no source then return ourselves
                return sourceParam ?? this;
            }
        }

        /// <summary>
        /// Gets the underlying parameter that is the source for this input's live <b>value</b>. This
        /// gets the source that the connections end on, taking into account settings that are a
        /// direct link to the system state parameter. This is the same as the LiveValue but does not
        /// evaluate anything.
        /// 
        /// This property is useful for displaying a low-level UI.
        /// </summary>
        public ISafetyParameter? OnlineValueSourceParameter
        {
            get
            {
                var onlineSource = this.IndirectValueSourceParameter;
                switch (onlineSource.StructureType)
                {
                    case StructureType.Selector:
                    case StructureType.DisableSelector:
                    case StructureType.SystemDisableSelector:
                    case StructureType.SystemAutoSelector:
                    case StructureType.SystemSelector:
                        // A selector at the end of the chain that is Unassigned or Disabled has no
                        // meaningful live value, so null is returned. Because Auto shares
                        // Disabled's address, Auto is nulled too.
                        if (onlineSource.Value == FixedInput.Unassigned || onlineSource.Value == FixedInput.Disabled)
                        {
                            onlineSource = null;
                        }
                        break;
                    case StructureType.Evaluator:
                    case StructureType.TriggerLatch:
                    case StructureType.Counter:
                    case StructureType.Hysteresis:
                    case StructureType.Timer:
                    case StructureType.Compare:
                    default:
                        break;
                }

                return onlineSource;
            }
        }

        #endregion

        #region Methods

        public void AddToOverrideList(OutputSelectorParameter parameter)
        {
            // Once this list has any entry, it replaces the normal rule for which outputs may be
            // selected (see UpdateSelections).
            this._overridePermittedOutputs.Add(parameter);
        }

        public void ClearOverrideList()
        {
            this._overridePermittedOutputs.Clear();
        }

        /// <summary>
        /// Called whenever the SystemReset parameter is created or changed to update all
        /// compatible inputs to reflect the new available output.
        /// </summary>
        internal void UpdateSystemResetInputs(InputSelectorParameter systemResetInputSelectorParameter)
        {
            // Update all input selectors with this new system input
            foreach (var systemFixedInput in this.FixedInputs.OfType<SystemFixedInput>())
            {
                systemFixedInput.SystemResetInputSelectorParameter = systemResetInputSelectorParameter;
            }
        }

        /// <summary>
        /// Called when the parameter collection is created to create a list of
        /// fixed inputs that the user can select from.
        /// </summary>
        private List<FixedInput> CreateFixedInputs(StructureType parameterStructureType)
        {
            var result = new List<FixedInput>();
            // The Unassigned choice is offered only when the parameter's minimum allows zero.
            // Otherwise the user cannot select it.
            if (this.Minimum.AsDecimal <= FixedInput.Unassigned)
            {
                result.Add(new FixedInput(FixedInput.Unassigned, SR.InputSelector_Unassigned_Caption, SR.InputSelector_Unassigned_Tooltip));
            }

            switch (parameterStructureType)
            {
                case StructureType.DisableSelector:
                    result.Add(new FixedInput(FixedInput.Disabled, SR.InputSelector_Disabled_Caption, SR.InputSelector_Disabled_Tooltip));
                    break;
                case StructureType.SystemAutoSelector:
                    result.Add(new FixedInput(FixedInput.Auto, SR.InputSelector_Auto_Caption, SR.InputSelector_Auto_Tooltip));
                    // Auto and Disabled share the address 0.001, so a structure type never offers
                    // both. That keeps address lookups unambiguous.
                    result.Add(new SystemFixedInput());
                    break;
                case StructureType.SystemSelector:
                    result.Add(new SystemFixedInput());
                    break;
                case StructureType.SystemDisableSelector:
                    result.Add(new FixedInput(FixedInput.Disabled, SR.InputSelector_Disabled_Caption, SR.InputSelector_Disabled_Tooltip));
                    result.Add(new SystemFixedInput());
                    break;
                case StructureType.Selector:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Updates the selection options available for dynamic inputs, using the
        /// collection of provided output selectors as the source.
        /// </summary>
        internal void UpdateSelections(IEnumerable<OutputSelectorParameter> outputSelectors)
        {
            Logger.Debug("Updating selections for parameter {0}", this.ContextCaption);

            var permittedOutputs = new List<OutputSelectorParameter>();
            if (this._overridePermittedOutputs.Count > 0)
            {
                // A null entry in the override list means no outputs are permitted, rather than
                // the non-null entries being used.
                if (this._overridePermittedOutputs.Any(p => p == null))
                {
                    permittedOutputs = new List<OutputSelectorParameter>();
                }
                else
                {
                    permittedOutputs = this._overridePermittedOutputs;
                }
            }
            else
            {
                // Without overrides, outputs in the same context are excluded to stop a block
                // feeding itself. Boundary inputs and outputs are exempt.
                permittedOutputs = outputSelectors.Where(p => p.Context != this.Context || p.IsBoundaryInput || p.IsBoundaryOutput).ToList();
            }

            var sourceId = $"selections for {this.ContextCaption}";
            // Value is re-raised when the list changes so bound selectors re-resolve the current
            // value against the new items.
            bool changed = this.DynamicInputs.UpdateParametersToMatch(permittedOutputs.ToArray(), sourceId, Logger);
            if (changed)
            {
                this.UpdateWarnings();
                this.RaisePropertyChanged(nameof(this.Value));
            }

            this.RaisePropertyChanged(nameof(this.OutputsTabValueDescription));
        }

        #endregion

        #region Warnings

        /// <summary>
        /// Updates the validation warnings, to warn the user if something is misconfigured.
        /// </summary>
        private void UpdateWarnings()
        {
            if (this.CurrentFixedInput != null)
            {
                // A boundary output may legitimately be left unassigned; every other input must be
                // connected.
                if (this.Value == FixedInput.Unassigned && !this.IsBoundaryOutput)
                {
                    // Unassigned is only considered valid for boundary outputs
                    this.WarningMessage = SR.InputSelector_Warning_InvalidUnassigned;
                    this.WarningToolTip = SR.InputSelector_Warning_InvalidUnassigned_Tooltip;
                }
                else
                {
                    this.WarningMessage = null;
                    this.WarningToolTip = null;
                }
            }
            else if (this.CurrentDynamicInput != null)
            {
                this.WarningMessage = null;
                this.WarningToolTip = null;
            }
            else if (this.InternalConnection != null && this.InternalConnection.Address == this.Value)
            {
                this.WarningMessage = null;
                this.WarningToolTip = null;
            }
            else
            {
                // Invalid address, no connection
                this.WarningMessage = string.Format(SR.InputSelector_Warning_InvalidValue, this.Value);
                this.WarningToolTip = SR.InputSelector_Warning_InvalidValue_Tooltip;
            }
        }

        #endregion
    }
}
