/*
 * Exposes the drive's control mode as an enum and announces when it changes. Initialise creates
 * the cached control mode parameter and subscribes to it. Each value change then raises a
 * notification for ElevatorControlMode, followed by ControlModeChanged.
 */
using System;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events;
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.ParameterValues;
using FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Parameters;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.ViewModels
{
    /// <summary>
    /// Follows the drive's control mode: whether the car creeps to the floor (the profile then ends with the creep
    /// speed and its ramp).
    /// </summary>
    public class ControlModeManagerViewModel : ViewModelBase
    {
        public event EventHandler ControlModeChanged;

        public ICachedToolParameter ControlModeParameter { get; private set; }

        public ControlMode ElevatorControlMode
        {
            // Before Initialise there is no parameter, so the mode reads as DirectToFloor.
            // Afterwards the integer value is cast to ControlMode without any range check.
            get { return ControlModeParameter == null ? ControlMode.DirectToFloor : (ControlMode)ControlModeParameter.Value.AsInt; }
        }

        internal void Initialise(ParameterFactory parameterFactory)
        {
            ControlModeParameter = parameterFactory.CreateParameter(ParameterNames.ControlMode);
            ControlModeParameter.ParameterValueChanged += OnControlModeParameter_ParameterValueChanged;
        }

        private void OnControlModeParameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            RaisePropertyChanged(() => ElevatorControlMode);
            ControlModeChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
