/*
 * Wraps a pole-pair parameter for binding, exposing its value as a double clamped to the
 * parameter's integer limits. It also offers an Automatic flag for a value of zero and commands
 * that step the value by one. Each change to the parameter's Value raises notifications for
 * ValueAsDouble and Automatic.
 */
using CommunityToolkit.Mvvm.Input;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using static FenveZa.Setup.Core;
using System.ComponentModel;
using System.Windows.Input;

namespace FenveZa.Setup.Controls.Parameters
{
    public class PolePairValueModel : ParameterValueModel
    {
        public ICommand Increment { get; }
        public ICommand Decrement { get; }

        public double ValueAsDouble
        {
            get
            {
                return Parameter.Value.AsDouble;
            }
            // Out-of-range values are clamped rather than rejected: with limits 0 to 32, a value
            // of 40 is stored as 32 and -1 as 0. The double passes through decimal into PValue.
            set
            {
                if (value > (double)Maximum)
                {
                    value = (double)Maximum;
                }
                if (value < (double)Minimum)
                {
                    value = (double)Minimum;
                }
                Parameter.SetValue((PValue)(decimal)value);
            }
        }

        public bool Automatic
        { 
            get
            { 
                // A zero count reports as Automatic; Automatic is recomputed from the
                // current value on every read.
                return ValueAsDouble == 0;
            }
        }
        public PValue Maximum { get; private set; }
        public PValue Minimum { get; private set; }
        /// <summary>
        /// The limits are read once here from the parameter's integer Maximum and Minimum.
        /// </summary>
        public PolePairValueModel(IParameter parameter, CTParameterDisplay display) : base(parameter, display)
        {
            Maximum = new PValue(parameter.Maximum.AsInt);
            Minimum = (PValue)(decimal)parameter.Minimum.AsInt;
            Increment = new RelayCommand(IncrementParameter);
            Decrement = new RelayCommand(DecrementParameter);
            ((INotifyPropertyChanged)parameter).PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(parameter.Value))
                {
                    ValueUpdated();
                }
            };
        }
        /// <summary>
        /// Steps up by one only while the value is below Maximum. The setter still clamps, so with
        /// Maximum 32 a value of 32 stays unchanged.
        /// </summary>
        private void IncrementParameter()
        {
            if (Parameter.Value.AsDouble < (double)Maximum)
            {
                ValueAsDouble++;
                ValueUpdated();
            }
        }
        /// <summary>
        /// Steps down by one only while the value is above Minimum, so with Minimum 0 the count
        /// never goes below zero.
        /// </summary>
        private void DecrementParameter()
        {
            if (Parameter.Value.AsDouble > (double)Minimum)
            {
                ValueAsDouble--;
                ValueUpdated();
            }
        }

        private void ValueUpdated()
        {
            OnPropertyChanged(nameof(ValueAsDouble));
            OnPropertyChanged(nameof(Automatic));
        }
    }
}
