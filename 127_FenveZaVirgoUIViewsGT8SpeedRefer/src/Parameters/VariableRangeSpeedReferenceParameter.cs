/*
 * Adds an adjustable lower and upper bound to a speed-reference parameter, starting from its fixed
 * Minimum and Maximum. Each bound raises a change notification only when its value really changes,
 * so bound views refresh just then.
 */
using FenveZa.Parameters;

namespace FenveZa.Virgo.UI.Views.GT8.SpeedReferences.Parameters
{
    public sealed class VariableRangeSpeedReferenceParameter : SpeedReferenceParameter
    {
        public VariableRangeSpeedReferenceParameter(string parameterName, IParameters data)
            : base(parameterName, data)
        {
            // Both bounds start as the full fixed range, converted to double.
            VariableMinimum = (double)Minimum;
            VariableMaximum = (double)Maximum;
        }

        public double VariableMinimum
        {
            get { return _variableMinimum; }
            set
            {
                // Equals is used rather than != so that setting NaN over NaN counts as unchanged
                // and raises nothing.
                if (!_variableMinimum.Equals(value))
                {
                    _variableMinimum = value;
                    RaisePropertyChanged("VariableMinimum");
                }
            }
        }

        public double VariableMaximum
        {
            get { return _variableMaximum; }
            set
            {
                if (!_variableMaximum.Equals(value))
                {
                    _variableMaximum = value;
                    RaisePropertyChanged("VariableMaximum");
                }
            }
        }

        private double _variableMinimum;
        private double _variableMaximum;
    }
}
