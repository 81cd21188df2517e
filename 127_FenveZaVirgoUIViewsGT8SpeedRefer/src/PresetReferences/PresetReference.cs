/*
 * Wraps one numbered preset speed reference. The constructor only builds the parameter name.
 * Initialise must come next: it creates the parameter from the main view model's device and
 * registers it. Only then can UpdateRange run, since PresetReferenceParameter is null until
 * Initialise. UpdateRange sets a range symmetric about zero and pulls the current value back
 * inside it.
 */
using FenveZa.Parameters.Values;
using FenveZa.Virgo.UI.Views.GT8.SpeedReferences.Parameters;
using FenveZa.Virgo.UI.Views.GT8.SpeedReferences.ViewModels;
using FenveZa.Common.Utils.MVVM.ViewModels;

namespace FenveZa.Virgo.UI.Views.GT8.SpeedReferences.PresetReferences
{
    public class PresetReference : ViewModelBase
    {
        internal PresetReference(int presetNumber)
        {
            // Preset 3, for example, gets the name PresetReference3.
            _presetReferenceParameterName = string.Format("PresetReference{0}", presetNumber);
        }

        public VariableRangeSpeedReferenceParameter PresetReferenceParameter { get; private set; }

        internal void Initialise(MainViewModel mainViewModel)
        {
            PresetReferenceParameter = new VariableRangeSpeedReferenceParameter(_presetReferenceParameterName, mainViewModel.ViewDevice);
            mainViewModel.AddValidParameter(PresetReferenceParameter);
        }

        internal void UpdateRange(double variableMaximum)
        {
            // The range mirrors the given maximum, so 1500 gives -1500 to 1500.
            var variableMinimum = -variableMaximum;

            PresetReferenceParameter.VariableMinimum = variableMinimum;
            PresetReferenceParameter.VariableMaximum = variableMaximum;

            // With a maximum of 1000, a value of 1200 becomes 1000 and -1300 becomes -1000 below;
            // each new value keeps the parameter's own precision.
            if ((double)PresetReferenceParameter.Value > variableMaximum)
            {
                PresetReferenceParameter.Value = new PValue(variableMaximum, PresetReferenceParameter.Precision);
            }

            if ((double)PresetReferenceParameter.Value < variableMinimum)
            {
                PresetReferenceParameter.Value = new PValue(variableMinimum, PresetReferenceParameter.Precision);
            }
        }

        private readonly string _presetReferenceParameterName;
    }
}
