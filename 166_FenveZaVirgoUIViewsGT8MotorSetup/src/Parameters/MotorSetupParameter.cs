/*
 * Wraps one drive parameter for the motor setup screen, adding a display caption, widened limits,
 * a range message and a validity state that depends on the selected motor type. The constructor
 * reads the underlying parameter to set the limits and run the first range check, then subscribes
 * to value changes so later values are rechecked and bound views hear about DoubleValue and
 * MnemonicCaption. ParameterFactory calls CheckParameterState with the main view model and keeps
 * the parameter only when it is Valid or InvalidButEditable.
 */
namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.Parameters
{
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;
    using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events;
    using FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorTypes;
    using FenveZa.Virgo.UI.Views.GT8.MotorSetup.ViewModels;
    using NLog;
    using System;
    using System.Linq;

    public sealed class MotorSetupParameter : CachedToolParameter
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        private readonly double _maximumLimit;
        private readonly double _minimumLimit;
        private readonly MotorType[] _validMotorTypes;

        public MotorSetupParameter(string parameterName, IParameters data, string interfaceCaption, double minimum, double maximum, MotorType[] validMotorTypes)
            : base(parameterName, data)
        {
            this.InterfaceCaption = interfaceCaption;

            try
            {
                var parameter = this.GetParameter();
                if (parameter != null)
                {
                    // The limits only widen the underlying range: a minimum of 0 against a
                    // parameter minimum of 5 gives 0, and a maximum of 100 against 200 gives 200.
                    this._minimumLimit = minimum < (double) parameter.Minimum ? minimum : (double) parameter.Minimum;
                    this._maximumLimit = maximum > (double) parameter.Maximum ? maximum : (double) parameter.Maximum;
                    // Checked directly because the change handler is not subscribed yet.
                    this.CheckRange(this.Value);
                }
                else
                {
                    this.ParameterValidState = UiValidStatus.Invalid;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only traced; the limits then stay 0 and construction continues,
                // so the motor types and handler below are still set.
                Log.Trace(ex.Message);
            }

            this._validMotorTypes = validMotorTypes;
            this.ParameterValueChanged += this.OnParameterValueChanged;
        }

        public string InterfaceCaption { get; private set; }

        public double DoubleValue
        {
            get
            {
                return this.Value.AsDouble;
            }

            set
            {
                // Setting wraps the number in a new PValue at the parameter's own precision.
                this.Value = new PValue(value, this.Precision);
            }
        }

        public double MaximumLimit
        {
            get { return this._maximumLimit; }
        }

        public double MinimumLimit
        {
            get { return this._minimumLimit; }
        }

        public override UiValidStatus CheckParameterState(object checkObject)
        {
            var viewModel = checkObject as MotorSetupViewModel;
            if (viewModel == null)
            {
                // Anything other than the main view model, including null, disables the parameter.
                this.ParameterValidState = UiValidStatus.Disabled;
            }
            else
            {
                var parameter = this.GetParameter();
                if (parameter == null || !parameter.Visible)
                {
                    this.ParameterValidState = UiValidStatus.Invalid;
                }
                else
                {
                    // A visible parameter is Valid for a listed motor type and InvalidButEditable
                    // otherwise.
                    if (this.IsValidMotorType(viewModel.MotorTypeManager.SelectedMotorTypeWrapper.MotorType))
                    {
                        this.ParameterValidState = UiValidStatus.Valid;
                    }
                    else
                    {
                        this.ParameterValidState = UiValidStatus.InvalidButEditable;
                    }
                }
            }

            // The state change and a full refresh are raised on every path, so bindings update
            // even when the state did not change.
            this.RaisePropertyChanged("ParameterValidState");
            this.RefreshAllProperties();
            return this.ParameterValidState;
        }

        private bool IsValidMotorType(MotorType currentMotorType)
        {
            // No list means every motor type is accepted, Unknown included; with a non-empty list,
            // Unknown is always rejected.
            if (this._validMotorTypes == null || this._validMotorTypes.Length == 0)
            {
                return true;
            }

            if (currentMotorType == MotorType.Unknown)
            {
                return false;
            }

            return this._validMotorTypes.Contains(currentMotorType);
        }

        private void CheckRange(PValue value)
        {
            // Checks use the base Maximum and Minimum, not the widened limits, and are strict, so
            // a value equal to a limit passes; the maximum is tested first and the message is
            // cleared when in range.
            if ((double) this.Maximum < (double) value)
            {
                this.LogicErrorText = string.Concat(this.Caption, " ", Strings.SR.AboveMaximum, " (", this.Maximum, this.UnitSymbol, ")");
                return;
            }

            if ((double) this.Minimum > (double) value)
            {
                this.LogicErrorText = string.Concat(this.Caption, " ", Strings.SR.BelowMinimum, " (", this.Minimum, this.UnitSymbol, ")");
                return;
            }

            this.LogicErrorText = string.Empty;
        }

        private void OnParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            this.RaisePropertyChanged("DoubleValue");
            this.RaisePropertyChanged("MnemonicCaption");
            this.CheckRange(e.NewValue);
        }
    }
}
