using System;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events;
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Parameters;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.ViewModels
{
    /// <summary>
    /// Follows the drive's start optimiser enable: when on, the profile starts with the optimiser's ramp and speed.
    /// </summary>
    public class StartOptimiserViewModel : ViewModelBase
    {
        public event EventHandler IsEnabledChanged;

        public ICachedToolParameter EnableParameter { get; private set; }

        public bool IsEnabled
        {
            get { return EnableParameter != null && EnableParameter.Value.AsBool; }
        }

        internal void Initialise(ParameterFactory parameterFactory)
        {
            EnableParameter = parameterFactory.CreateParameter(ParameterNames.StartOptimizerEnable);
            EnableParameter.ParameterValueChanged += OnEnableParameter_ParameterValueChanged;
        }

        private void OnEnableParameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            RaisePropertyChanged(() => IsEnabled);
            IsEnabledChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
