using System;
using System.Windows;
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Devices;
using FenveZa.Setup.Controls.MotorAndFeedback.Models;
using FenveZa.Setup.Controls.MotorAndFeedback.SimulatedEncoderOutputSetup.Helpers;
using FenveZa.Setup.ViewModels;

namespace FenveZa.Setup.Controls.MotorAndFeedback.SimulatedEncoderOutputSetup.ViewModels
{
    /// <summary>
    /// Main view model of the encoder simulation output setup of one encoder interface (its source menu):
    /// the basic setup and which simulation mode's settings are shown, and the request to open the motor and
    /// feedback tool when the source encoder is not set up.
    /// </summary>
    public sealed class EncoderMainViewModel : PropertyChangedBase
    {
        private Visibility _hardwareVisibility = Visibility.Collapsed;
        private Visibility _linesPerRevVisibility = Visibility.Collapsed;
        private Visibility _ratioVisibility = Visibility.Collapsed;
        private Visibility _ssiVisibility = Visibility.Collapsed;
        private EncoderSimulationFormat _format;

        public EncoderMainViewModel(IDevice device, int sourceMenu)
        {
            Device = device;
            SourceMenu = sourceMenu;
            BasicSetup = new BasicSetupViewModel(device, this);
            OpenMotorAndFeedbackToolCommand = new DelegateCommand(() => RequestMotorAndFeedbackTool?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>Raised when the user asks for the motor and feedback tool.</summary>
        public event EventHandler RequestMotorAndFeedbackTool;

        public IDevice Device { get; }

        /// <summary>The menu of the encoder interface whose simulation output is set up.</summary>
        public int SourceMenu { get; }

        public BasicSetupViewModel BasicSetup { get; }

        public ICommand OpenMotorAndFeedbackToolCommand { get; }

        public Visibility HardwareVisibility { get => _hardwareVisibility; private set { _hardwareVisibility = value; OnPropertyChanged(nameof(HardwareVisibility)); } }

        public Visibility LinesPerRevVisibility { get => _linesPerRevVisibility; private set { _linesPerRevVisibility = value; OnPropertyChanged(nameof(LinesPerRevVisibility)); } }

        public Visibility RatioVisibility { get => _ratioVisibility; private set { _ratioVisibility = value; OnPropertyChanged(nameof(RatioVisibility)); } }

        public Visibility SsiVisibility { get => _ssiVisibility; private set { _ssiVisibility = value; OnPropertyChanged(nameof(SsiVisibility)); } }

        /// <summary>The simulation format the figures are drawn for.</summary>
        public EncoderSimulationFormat Format { get => _format; private set { _format = value; OnPropertyChanged(nameof(Format)); } }

        public void Initialise()
        {
            BasicSetup.Initialise(Device);
            RefreshAdvancedSettingsVisibility();
        }

        public void ClearMonitoring()
        {
            BasicSetup.ClearMonitoring();
        }

        public bool IsElevator()
        {
            return DriveProductGroupAdvice.IsElevatorDrive(Device.Classifier);
        }

        public void UpdateFormatDependentVisualisationUI(EncoderSimulationFormat format)
        {
            Format = format;
        }

        /// <summary>
        /// Shows the settings of the selected simulation mode while the output is on, and hides the others.
        /// </summary>
        public void RefreshAdvancedSettingsVisibility()
        {
            var mode = BasicSetup.EncoderSimulationOutputOnCheckedState && BasicSetup.SimulationModeParameter != null
                ? (EncoderSimulationModes)BasicSetup.SimulationModeParameter.Value.AsInt
                : EncoderSimulationModes.NotSelected;

            HardwareVisibility = VisibleIf(mode == EncoderSimulationModes.Hardware);
            LinesPerRevVisibility = VisibleIf(mode == EncoderSimulationModes.LinesPerRevolution);
            RatioVisibility = VisibleIf(mode == EncoderSimulationModes.Ratio);
            SsiVisibility = VisibleIf(mode == EncoderSimulationModes.SSI);
        }

        private static Visibility VisibleIf(bool visible) => visible ? Visibility.Visible : Visibility.Collapsed;
    }
}
