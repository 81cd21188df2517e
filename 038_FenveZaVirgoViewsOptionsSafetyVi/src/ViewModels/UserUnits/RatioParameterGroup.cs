using System;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using System.ComponentModel;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.UserUnits
{
    public class RatioParameterGroup : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets a value indicating whether or not the parameter ratios are active
        /// </summary>
        public bool Active { get; private set; }

        /// <summary>
        /// Gets the full name of the parameter group
        /// </summary>
        public string FullName => $"{Name} {NumeratorParameter?.Value} : {DenominatorParameter?.Value}";

        /// <summary>
        /// Gets the name of the parameter group
        /// </summary>
        private string Name { get; }

        /// <summary>
        /// Gets the Enable parameter
        /// </summary>
        private IParameter EnableParameter { get; }

        /// <summary>
        /// Gets the Numerator Parameter
        /// </summary>
        public IParameter NumeratorParameter { get; }

        /// <summary>
        /// Gets the Denominator Parameter
        /// </summary>
        public IParameter DenominatorParameter { get; }

        /// <summary>
        /// Any of the three parameters may be null. A null one is neither watched nor counted.
        /// </summary>
        public RatioParameterGroup(string name, IParameter enableParameter, IParameter numeratorParameter, IParameter denominatorParameter)
        {
            Name = name;

            EnableParameter = enableParameter;
            if (EnableParameter != null)
            {
                EnableParameter.PropertyChanged += ParameterChanged;
            }

            NumeratorParameter = numeratorParameter;
            if (NumeratorParameter != null)
            {
                NumeratorParameter.PropertyChanged += ParameterChanged;
            }

            DenominatorParameter = denominatorParameter;
            if (DenominatorParameter != null)
            {
                DenominatorParameter.PropertyChanged += ParameterChanged;
            }

            // Sets the initial state. No handler can be attached yet, so the event raised here
            // reaches nobody.
            UpdateActiveState();
        }

        /// <summary>
        /// Any property change on any of the three parameters lands here, so Active and FullName
        /// are both raised again.
        /// </summary>
        private void ParameterChanged(object sender, EventArgs e)
        {
            UpdateActiveState();

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FullName)));
        }

        private void UpdateActiveState()
        {
            // A missing enable parameter counts as switched on. A missing numerator or denominator
            // compares null with null, so it never counts as differing from its default.
            Active = (EnableParameter?.Value.AsBool ?? true) &&
                ((NumeratorParameter?.Value != NumeratorParameter?.Default) ||
                (DenominatorParameter?.Value != DenominatorParameter?.Default));

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Active)));
        }
    }
}
