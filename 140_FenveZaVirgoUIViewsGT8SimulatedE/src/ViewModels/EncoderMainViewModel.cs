using System.ComponentModel.Composition;
using System.Windows;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Main.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events;
using FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.Helpers;
using FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.Parameters;

namespace FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.ViewModels
{
    /// <summary>
    /// Main view model of the simulated encoder output setup view; the key equals
    /// SimulatedEncoderViewInfo.ViewId. It holds the basic setup, the output availability and one
    /// settings area per simulation mode, of which only the selected mode's area is shown.
    /// </summary>
    [ExportDriveView("Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    internal sealed class EncoderMainViewModel : CachedMainViewModel
    {
        public EncoderMainViewModel()
        {
            BasicSetup = new BasicSetupViewModel(this);
            OutputAvailability = new OutputAvailabilityViewModel(this);
            HardwareSimulation = new HardwareSimulationViewModel(this);
            LinesPerRevSimulation = new LinesPerRevSimulationViewModel(this);
            RatioSimulation = new RatioSimulationViewModel(this);
            SsiSimulation = new SsiSimulationViewModel(this);
            EncoderNote = new EncoderNoteViewModel(this);
        }

        public BasicSetupViewModel BasicSetup { get; }

        public OutputAvailabilityViewModel OutputAvailability { get; }

        public HardwareSimulationViewModel HardwareSimulation { get; }

        public LinesPerRevSimulationViewModel LinesPerRevSimulation { get; }

        public RatioSimulationViewModel RatioSimulation { get; }

        public SsiSimulationViewModel SsiSimulation { get; }

        public EncoderNoteViewModel EncoderNote { get; }

        /// <summary>
        /// Shows the settings area of the selected simulation mode while the output is on, and
        /// hides the others.
        /// </summary>
        internal void RefreshAdvancedSettingsVisibility()
        {
            var mode = BasicSetup.EncoderSimulationOutputOnCheckedState && BasicSetup.SimulationModeParameter != null
                ? (EncoderSimulationModes)BasicSetup.SimulationModeParameter.Value.AsInt
                : EncoderSimulationModes.NotSelected;

            HardwareSimulation.HardwareVisibility = VisibleIf(mode == EncoderSimulationModes.Hardware);
            LinesPerRevSimulation.LinesPerRevVisibility = VisibleIf(mode == EncoderSimulationModes.LinesPerRevolution);
            RatioSimulation.RatioVisibility = VisibleIf(mode == EncoderSimulationModes.Ratio);
            SsiSimulation.SSIVisibility = VisibleIf(mode == EncoderSimulationModes.SSI);
        }

        /// <summary>
        /// The availability status is created first: the basic setup reads it while it initialises.
        /// </summary>
        protected override void InitialiseMain()
        {
            var parameterFactory = new ParameterFactory(this);
            OutputAvailability.Initialise(parameterFactory);
            BasicSetup.Initialise(parameterFactory);
            HardwareSimulation.Initialise(parameterFactory);
            LinesPerRevSimulation.Initialise(parameterFactory);
            RatioSimulation.Initialise(parameterFactory);
            SsiSimulation.Initialise(parameterFactory);

            OutputAvailability.SimulationStatusParameter.ParameterValueChanged += OnSimulationStatusParameter_ParameterValueChanged;
            RefreshAdvancedSettingsVisibility();
        }

        private void OnSimulationStatusParameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            OutputAvailability.SetAvailabilityStatus(OutputAvailability.SimulationStatusParameter);
        }

        private static Visibility VisibleIf(bool visible)
        {
            return visible ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
