/*
 * Holds the encoder simulation availability text and its brush, plus a live simulation status
 * parameter. SetAvailabilityStatus maps the status value, the basic setup's encoder type and mode,
 * the elevator flag and a given source parameter to a message and colour, and can uncheck and
 * disable the basic setup's output toggle. BasicSetupViewModel also reads
 * SimulationStatusParameter and writes AvailabilityMessage and AvailabilityTextForeground, so
 * whichever runs last decides what is shown.
 */
using System.Windows.Media;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Core;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.ViewModels
{
    using Strings = FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.Strings.SR;
    internal sealed class OutputAvailabilityViewModel : ViewModelBase
    {
        #region private-fields

        /// <summary>
        /// <see cref="EncoderMainViewModel"/>.
        /// </summary>
        private readonly EncoderMainViewModel _mainViewModel;

        /// <summary>
        /// <see cref="SimulationStatusParameter"/>.
        /// </summary>
        private IToolParameter _simulationStatusParameter;

        /// <summary>
        /// The backing field for <see cref="AvailabilityMessage"/>.
        /// </summary>
        private string _availabilityMessage = string.Empty;

        /// <summary>
        /// THe backing field for <see cref="AvailabilityTextForeground"/>.
        /// </summary>
        private Brush _availabilityTextForeground = Brushes.Black;
        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="OutputAvailabilityViewModel"/> class.
        /// </summary>
        /// <param name="viewModel">EncoderMainViewModel.</param>
        public OutputAvailabilityViewModel(EncoderMainViewModel viewModel)
        {
            _mainViewModel = viewModel;
            IoC.SatisfyImports(this);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets <see cref="_availabilityMessage"/>.
        /// </summary>
        public string AvailabilityMessage
        {
            get => _availabilityMessage;
            set
            {
                _availabilityMessage = value;
                RaisePropertyChanged(() => AvailabilityMessage);
            }
        }

        /// <summary>
        /// Gets or sets <see cref="_availabilityTextForeground"/>.
        /// </summary>
        public Brush AvailabilityTextForeground
        {
            get => _availabilityTextForeground;
            set
            {
                _availabilityTextForeground = value;
                RaisePropertyChanged(() => AvailabilityTextForeground);
            }
        }

        /// <summary>
        /// Gets or sets the simulation status parameter.
        /// </summary>
        public IToolParameter SimulationStatusParameter
        {
            get => _simulationStatusParameter;
            private set
            {
                _simulationStatusParameter = value;
                RaisePropertyChanged(() => SimulationStatusParameter);
            }
        }
        #endregion

        /// <summary>
        /// Initialise must have run, since the status parameter is read without a null check.
        /// Starts from an enabled toggle, black text and an empty message; status 1 and 2 give
        /// fixed messages, and values other than 0, 1 and 2 leave the message empty.
        /// </summary>
        public void SetAvailabilityStatus(IParameter sourceParameter)
        {
            Brush availabilityTextForeground = Brushes.Black;
            string availabilityMessage = string.Empty;
            _mainViewModel.BasicSetup.EncoderSimulationOutputOnEnabledState = true;

            switch (_simulationStatusParameter.Value.AsInt)
            {
                case 0:
                    int driveEncoderType = _mainViewModel.BasicSetup.DriveEncoderType.Value.AsInt;
                    // The null-conditional makes the comparison false when SimulationModeParameter
                    // is null, so that case takes the else branch. Here every type from 12 upward
                    // counts. Example: status 0, mode 0, type 9 takes the else branch and keeps
                    // the toggle enabled.
                    if (_mainViewModel.BasicSetup.SimulationModeParameter?.Value.AsInt == 0 &&
                        (driveEncoderType == 3 ||
                            driveEncoderType == 4 ||
                            driveEncoderType == 5 ||
                            driveEncoderType == 8 ||
                            driveEncoderType == 10 ||
                            driveEncoderType >= 12
                        )
                    )
                    {
                        // Unchecking runs the basic setup's UpdateOutputAreaUI, which may write
                        // its own message; the assignments at the end of this method overwrite it.
                        _mainViewModel.BasicSetup.EncoderSimulationOutputOnCheckedState = false;
                        _mainViewModel.BasicSetup.EncoderSimulationOutputOnEnabledState = false;

                        if (_mainViewModel.IsElevator())
                        {
                            // A source value of exactly 0 selects the no-source text; elevator
                            // drives get the missing P2 channel text in its place.
                            availabilityMessage = sourceParameter.Value.AsDouble == 0
                                                      ? Strings.EncoderAvailability_NoP2Channel
                                                      : Strings.EncoderAvailability_UnavailableWithSource;
                        }
                        else
                        {
                            availabilityMessage = sourceParameter.Value.AsDouble == 0
                                                      ? Strings.EncoderAvailability_UnavailableNoSource
                                                      : Strings.EncoderAvailability_UnavailableWithSource;
                        }
                    }
                    else
                    {
                        if (_mainViewModel.IsElevator())
                        {
                            availabilityMessage = sourceParameter.Value.AsDouble == 0
                                                      ? Strings.EncoderAvailability_NoP2Channel
                                                      : Strings.EncoderAvailability_BadStatus;
                        }
                        else
                        {
                            availabilityMessage = sourceParameter.Value.AsDouble == 0
                                                      ? Strings.EncoderAvailability_UnavailableNoSource
                                                      : Strings.EncoderAvailability_BadStatus;
                        }
                    }

                    // Every status 0 outcome is red, whether or not the toggle was disabled above.
                    availabilityTextForeground = Brushes.Red;
                    break;
                case 1:
                    availabilityMessage = Strings.EncoderAvailability_FullEncoder;
                    break;
                case 2:
                    availabilityMessage = Strings.EncoderAvailability_NoMarker;
                    break;
            }

            AvailabilityMessage = availabilityMessage;
            AvailabilityTextForeground = availabilityTextForeground;
        }

        internal void Initialise(ParameterFactory parameterFactory)
        {
            // Created through CreateLiveParameter, unlike the cached parameters the other view
            // models create.
            SimulationStatusParameter = parameterFactory.CreateLiveParameter("EncSimulationStatus");
        }
    }
}
