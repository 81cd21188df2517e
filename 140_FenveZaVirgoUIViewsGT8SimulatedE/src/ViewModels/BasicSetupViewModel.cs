/*
 * Drives the basic page of simulated encoder output setup: an on/off toggle, the simulation mode,
 * output data format and source pointer parameters, and the visibility of their areas. Initialise
 * creates the cached parameters through a ParameterFactory, and most property setters run a
 * refresh, so the order of those assignments decides which helpers still see null parameters and
 * skip their work. Encoder type, simulation mode and toggle state feed
 * SimulationOutputUnavailable, whose result can uncheck and disable the toggle, hide the output
 * area and write 0 to the mode, format and source parameters. Availability text and colour are
 * written into the main view model's OutputAvailability, which OutputAvailabilityViewModel also
 * writes, so whichever runs last decides what is shown.
 */
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Core;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Main.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Tools;
using FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.Parameters;
using FenveZa.Services.UI.Views;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events;

namespace FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.ViewModels
{
    using Strings = FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.Strings.SR;
    /// <summary>
    /// Basic setup view model.
    /// </summary>
    internal sealed class BasicSetupViewModel : ViewModelBase
    {
        #region private-fields

        /// <summary>
        /// <see cref="EncoderMainViewModel"/>.
        /// </summary>
        private readonly EncoderMainViewModel _mainViewModel;
        /// <summary>
        /// <see cref="SimulationSourceParameterWrapper"/>.
        /// </summary>
        [Import]
        private ParameterSelectionWrapper _simulationSourceParameterWrapper;

        /// <summary>
        /// <see cref="SimulationOutputModeParameter"/>.
        /// </summary>
        private ICachedToolParameter _simulationOutputModeParameter;


        /// <summary>
        /// <see cref="SimulationModeParameter"/>.
        /// </summary>
        private ICachedToolParameter _simulationModeParameter;

        /// <summary>
        /// <see cref="DriveEncoderType"/>.
        /// </summary>
        private ICachedToolParameter _driveEncoderType;

        /// <summary>
        /// <see cref="DriveRotaryPulsesPerRevolution"/>.
        /// </summary>
        private ICachedToolParameter _driveRotaryPulsesPerRevolution;

        /// <summary>
        /// The backing field for <see cref="EncoderSimulationOutputOnCheckedState"/>.
        /// </summary>
        private bool _encoderSimulationOutputOnCheckedState;

        /// <summary>
        /// The backing field for <see cref="EncoderSimulationOutputOnEnabledState"/>.
        /// </summary>
        private bool _encoderSimulationOutputOnEnabledState;

        /// <summary>
        /// The backing field for <see cref="SimulationModesSelectionChangedCommand"/>.
        /// </summary>
        private ICommand _simulationModesSelectionChangedCommand;

        /// <summary>
        /// The field used to implement <see cref="EncoderTypeSelectionChangedCommand"/>
        /// </summary>
        private ICommand _encoderTypeSelectionChangedCommand;

        /// <summary>
        /// Backing for <see cref="OutputAreaVisibility"/>.
        /// </summary>
        private Visibility _outputAreaVisibility;

        /// <summary>
        /// Backing for <see cref="SourceAreaVisibility"/>.
        /// </summary>
        private Visibility _sourceAreaVisibility;

        /// <summary>
        /// Backing for <see cref="OutputModeVisibility"/>.
        /// </summary>
        private Visibility _outputModeVisibility;

        /// <summary>
        /// The options available for the output of simulation.
        /// </summary>
        private readonly List<string> _outputOptions =
            new List<string>
            {
                Strings.ABGray,
                Strings.FDBinary,
                Strings.FRBinary
            };

        /// <summary>
        /// Two-entry list used when the simulation mode value is 0; it lacks the last option of
        /// _outputOptions. OutputOptionsList returns one of these two fixed instances, so
        /// UpdateOutputComboboxUI can detect a switch by comparing references.
        /// </summary>
        private readonly List<string> _hwModeOutputOptions =
            new List<string>
            {
                Strings.ABGray,
                Strings.FDBinary
            };

        /// <summary>
        /// The options list that the output mode was last reset for.
        /// </summary>
        private List<string> _lastOutputOptions;
        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="BasicSetupViewModel"/> class.
        /// </summary>
        /// <param name="viewModel">EncoderMainViewModel.</param>
        public BasicSetupViewModel(EncoderMainViewModel viewModel)
        {
            _mainViewModel = viewModel;
            // Fills the [Import] wrapper field; Initialise dereferences
            // SimulationSourceParameterWrapper, so it relies on this having run first.
            IoC.SatisfyImports(this);
        }
        #endregion

        #region Properties

        public List<string> OutputOptionsList
        {

            // Reads SimulationModeParameter.Value, so it is only meaningful once that parameter is
            // set. Example: mode 0 gives the two-entry list, mode 2 gives the three-entry list.
            get => SimulationModeParameter.Value.AsInt == 0 ? _hwModeOutputOptions : _outputOptions;
        }
        public bool EncoderSimulationOutputOnCheckedState
        {
            get => _encoderSimulationOutputOnCheckedState;
            // No equality check: every assignment, even of the same value, reruns
            // UpdateOutputAreaUI before the change notification. When set true, that path can set
            // this property false again from inside RefreshAvailableSimulationSources, so the
            // nested call collapses the output area before the outer notification is raised.
            set
            {
                _encoderSimulationOutputOnCheckedState = value;
                UpdateOutputAreaUI();
                RaisePropertyChanged(() => EncoderSimulationOutputOnCheckedState);
            }
        }

        /// <summary>
        /// Written by RefreshOutputAvailability, RefreshAvailableSimulationSources and
        /// OutputAvailabilityViewModel.SetAvailabilityStatus; unlike the checked state, setting it
        /// triggers no refresh.
        /// </summary>
        public bool EncoderSimulationOutputOnEnabledState
        {
            get => _encoderSimulationOutputOnEnabledState;
            set
            {
                _encoderSimulationOutputOnEnabledState = value;
                RaisePropertyChanged(() => EncoderSimulationOutputOnEnabledState);
            }
        }
        /// <summary>
        /// Gets or sets the drive's encoder type parameter.
        /// </summary>
        public ICachedToolParameter DriveEncoderType
        {
            get => _driveEncoderType;
            // GetValue is called only while the main view model reports it is not initialised;
            // afterwards the cached value is used as is. The refresh then reads the simulation
            // status through OutputAvailability, so that view model must already be initialised
            // when this setter runs.
            private set
            {
                _driveEncoderType = value;
                if (!_mainViewModel.IsInitialised)
                {
                    _driveEncoderType.GetValue();
                }

                RefreshOutputAvailability();
                RaisePropertyChanged(() => DriveEncoderType);
            }
        }

        /// <summary>
        /// Gets or sets <see cref="DriveRotaryPulsesPerRevolution"/>.
        /// </summary>
        public ICachedToolParameter DriveRotaryPulsesPerRevolution
        {
            get => _driveRotaryPulsesPerRevolution;
            // Same fetch pattern as DriveEncoderType; the refresh it triggers depends on the
            // encoder type and simulation status, not on this value.
            private set
            {
                _driveRotaryPulsesPerRevolution = value;
                if (!_mainViewModel.IsInitialised)
                {
                    _driveRotaryPulsesPerRevolution.GetValue();
                }

                RefreshOutputAvailability();
                RaisePropertyChanged(() => DriveRotaryPulsesPerRevolution);
            }
        }

        /// <summary>
        /// Gets or sets the simulation mode parameter.
        /// </summary>
        public ICachedToolParameter SimulationModeParameter
        {
            get => _simulationModeParameter;
            // Set after DriveEncoderType in Initialise, because RefreshAvailableSimulationSources
            // can reach RefreshOutputAvailabilityMessage, which reads DriveEncoderType.Value
            // without a null check.
            private set
            {
                _simulationModeParameter = value;
                if (!_mainViewModel.IsInitialised)
                {
                    _simulationModeParameter.GetValue();
                }

                RefreshAvailableSimulationSources();
                RaisePropertyChanged(() => SimulationModeParameter);
            }
        }

        /// <summary>
        /// Gets <see cref="_simulationSourceParameterWrapper"/>.
        /// </summary>
        public ParameterSelectionWrapper SimulationSourceParameterWrapper => _simulationSourceParameterWrapper;

        /// <summary>
        /// Gets or sets the <see cref="_simulationOutputModeParameter"/> / Data format.
        /// </summary>
        public ICachedToolParameter SimulationOutputModeParameter
        {
            get => _simulationOutputModeParameter;
            // Unlike the other setters this one triggers no refresh. While it is null,
            // SimulationOutputUnavailable and UpdateOutputComboboxUI do nothing, and Initialise
            // assigns it last, so the refreshes run by earlier setters skip those checks.
            private set
            {
                _simulationOutputModeParameter = value;
                RaisePropertyChanged(() => SimulationOutputModeParameter);
            }
        }

        /// <summary>
        /// Gets <see cref="_encoderTypeSelectionChangedCommand"/>.
        /// </summary>
        public ICommand EncoderTypeSelectionChangedCommand
        {
            get
            {
                // Created once on first read and cached, so bindings always get the same command
                // instance; executing it reruns RefreshOutputAvailability.
                if (_encoderTypeSelectionChangedCommand == null)
                {
                    _encoderTypeSelectionChangedCommand = new DelegateCommand(RefreshOutputAvailability);
                }

                return _encoderTypeSelectionChangedCommand;
            }
        }

        /// <summary>
        /// Gets the command that updates the UI when the combobox of simulation modes value changes.
        /// </summary>
        public ICommand SimulationModesSelectionChangedCommand
        {
            get
            {
                // Same lazy single-instance pattern; executing it reruns
                // RefreshAvailableSimulationSources with the current mode value.
                return _simulationModesSelectionChangedCommand ??
                       (_simulationModesSelectionChangedCommand =
                            new DelegateCommand(RefreshAvailableSimulationSources));
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="_outputAreaVisibility"/>.
        /// </summary>
        public Visibility OutputAreaVisibility
        {
            get => _outputAreaVisibility;
            set
            {
                _outputAreaVisibility = value;
                RaisePropertyChanged(() => OutputAreaVisibility);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="SourceAreaVisibility"/>.
        /// </summary>
        public Visibility SourceAreaVisibility
        {
            get => _sourceAreaVisibility;
            set
            {
                _sourceAreaVisibility = value;
                RaisePropertyChanged(() => SourceAreaVisibility);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="_outputModeVisibility"/>.
        /// </summary>
        public Visibility OutputModeVisibility
        {
            get => _outputModeVisibility;
            set
            {
                _outputModeVisibility = value;
                RaisePropertyChanged(() => OutputModeVisibility);
            }
        }
        #endregion

        /// <summary>
        /// The OutputAvailability view model must be initialised before this, because the
        /// DriveEncoderType setter below reads its status parameter.
        /// </summary>
        internal void Initialise(ParameterFactory parameterFactory)
        {
            // The listener needs to be attached before the parameter value is retrieved for initialisation.
            IToolParameter encoderSimulationSourceParam = parameterFactory.CreateCachedParameter("EncSimulationSource");
            encoderSimulationSourceParam.ParameterValueChanged += OnEncoderSimulationSourceParam_ParameterValueChanged;

            ObservableCollection<IParameter> favorites = CreateSimulationSourceFavoriteParameters();

            SimulationSourceParameterWrapper.Initialise(_mainViewModel.ViewDevice, encoderSimulationSourceParam, favorites);
            SimulationSourceParameterWrapper.IsTargetParameterValid = true;

            // Order matters: each setter runs refreshes that read the parameters assigned before
            // it, and the helpers null-check SimulationModeParameter and
            // SimulationOutputModeParameter so these early refreshes skip those steps.
            DriveEncoderType = parameterFactory.CreateCachedParameter("P1DeviceType");
            DriveRotaryPulsesPerRevolution = parameterFactory.CreateCachedParameter("P1RotaryLinesPerRev");
            SimulationModeParameter = parameterFactory.CreateCachedParameter("EncSimulationMode");
            SimulationOutputModeParameter = parameterFactory.CreateCachedParameter("EncSimulationOutputMode");

            // Elevator drives hide the output mode row; the value is computed once here and not
            // updated elsewhere in this class.
            OutputModeVisibility = _mainViewModel.IsElevator() ? Visibility.Collapsed : Visibility.Visible;
        }

        private ObservableCollection<IParameter> CreateSimulationSourceFavoriteParameters()
        {
            List<string> favoritesNames = new List<string>
                                          {
                                              "P1Position",
                                              "P2Position"
                                          };

            // The main view model turns these names into the favorites offered by the source
            // selector; P1Position is also the source forced by UpdatedSourceAreaUI in mode 0.
            return _mainViewModel.CreateFavoriteParameters(favoritesNames);
        }

        /// <summary>
        /// Source area and output options are updated first, so the availability check below sees
        /// the current mode. When output is unavailable, unchecking the toggle already collapses
        /// and zeroes through UpdateOutputAreaUI, and DisableOutputAreaUI then does the same again.
        /// Advanced settings visibility is refreshed on both paths.
        /// </summary>
        private void RefreshAvailableSimulationSources()
        {
            UpdatedSourceAreaUI();
            UpdateOutputComboboxUI();

            if (SimulationOutputUnavailable(out _))
            {
                EncoderSimulationOutputOnEnabledState = false;
                EncoderSimulationOutputOnCheckedState = false;
                DisableOutputAreaUI();
            }
            else
            {
                RefreshOutputAvailabilityMessage();
            }
            _mainViewModel.RefreshAdvancedSettingsVisibility();
        }

        /// <summary>
        /// Starts from an enabled toggle, black text and an empty message, then picks by simulation
        /// status: 0 checks the encoder type, 1 and 2 set fixed messages, and any other value
        /// leaves the message empty and black.
        /// </summary>
        private void RefreshOutputAvailability()
        {
            Brush availabilityTextForeground = Brushes.Black;
            string availabilityMessage = string.Empty;
            _mainViewModel.BasicSetup.EncoderSimulationOutputOnEnabledState = true;
            switch (_mainViewModel.OutputAvailability.SimulationStatusParameter.Value.AsInt)
            {
                case 0:

                    // A true result always comes with noHardwareOutput true, so the red message
                    // below appears whenever the toggle is disabled here; it can also appear
                    // alone, e.g. encoder type 10 with the toggle checked and mode 0.
                    if (SimulationOutputUnavailable(out bool noHardwareOutput))
                    {
                        _mainViewModel.BasicSetup.EncoderSimulationOutputOnCheckedState = false;
                        _mainViewModel.BasicSetup.EncoderSimulationOutputOnEnabledState = false;
                    }

                    if (noHardwareOutput)
                    {
                        availabilityMessage = Strings.EncoderAvailability_UnavailableWithSource;
                        availabilityTextForeground = Brushes.Red;
                    }

                    break;
                case 1:
                    availabilityMessage = Strings.EncoderAvailability_FullEncoder;
                    break;
                case 2:
                    availabilityMessage = Strings.EncoderAvailability_NoMarker;
                    break;
            }

            // UpdateOutputAreaUI runs after these writes and can replace them: with status 1 and
            // encoder type 9, the FullEncoder message is replaced by NoZMarkerPulse.
            _mainViewModel.OutputAvailability.AvailabilityMessage = availabilityMessage;
            _mainViewModel.OutputAvailability.AvailabilityTextForeground = availabilityTextForeground;
            UpdateOutputAreaUI();
        }

        /// <summary>
        /// Callback used for updating the encoder simulation output mode availability.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Parameter value's event arguments.</param>
        private void OnEncoderSimulationSourceParam_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // Exact comparison with zero: a new source value of 0 unchecks the toggle and any
            // other value checks it, and either runs the full UpdateOutputAreaUI chain.
            EncoderSimulationOutputOnCheckedState = !(e.NewValue.AsDouble == 0);
        }

        /// <summary>
        /// When checked, the area is shown and sources are refreshed, which may uncheck the toggle
        /// and re-enter this method on the else branch. When unchecked, mode, format and source
        /// pointer are written as 0; the null checks let this run during Initialise before those
        /// parameters exist.
        /// </summary>
        private void UpdateOutputAreaUI()
        {
            RefreshOutputAvailabilityMessage();

            if (EncoderSimulationOutputOnCheckedState)
            {
                OutputAreaVisibility = Visibility.Visible;
                RefreshAvailableSimulationSources();
            }
            else
            {
                OutputAreaVisibility = Visibility.Collapsed;
                if (SimulationModeParameter != null)
                {
                    SimulationModeParameter.Value = new PValue(0);
                    RaisePropertyChanged(() => SimulationModeParameter);
                }

                if (SimulationOutputModeParameter != null)
                {
                    SimulationOutputModeParameter.Value = new PValue(0);
                    RaisePropertyChanged(() => SimulationOutputModeParameter);
                }

                if (SimulationSourceParameterWrapper != null)
                {
                    SimulationSourceParameterWrapper.PointerParameter.Value = new PValue(0);
                    RaisePropertyChanged(() => SimulationSourceParameterWrapper);
                }
            }
        }

        private void RefreshOutputAvailabilityMessage()
        {
            // Red text only when output is not declared unavailable yet noHardwareOutput is set,
            // e.g. encoder type 10, toggle checked, mode 0. Otherwise the text is black; types 9,
            // 11 and 17 get NoZMarkerPulse, and other types clear only the two messages this
            // method writes, leaving FullEncoder or NoMarker in place.
            if (!SimulationOutputUnavailable(out bool noHardwareOutput) && noHardwareOutput)
            {
                _mainViewModel.OutputAvailability.AvailabilityMessage = Strings.EncoderAvailability_UnavailableWithSource;
                _mainViewModel.OutputAvailability.AvailabilityTextForeground = Brushes.Red;
            }
            else
            {
                _mainViewModel.OutputAvailability.AvailabilityTextForeground = Brushes.Black;
                switch (_mainViewModel.BasicSetup.DriveEncoderType.Value.AsInt)
                {
                    case 9:
                    case 11:
                    case 17:
                        _mainViewModel.OutputAvailability.AvailabilityMessage = Strings.EncoderAvailability_NoZMarkerPulse;
                        break;
                    default:
                        if (_mainViewModel.OutputAvailability.AvailabilityMessage == Strings.EncoderAvailability_UnavailableWithSource ||
                             _mainViewModel.OutputAvailability.AvailabilityMessage == Strings.EncoderAvailability_NoZMarkerPulse)
                        {
                            _mainViewModel.OutputAvailability.AvailabilityMessage = string.Empty;
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Returns false with noHardwareOutput false while SimulationOutputModeParameter is null.
        /// Types in the first list return true with noHardwareOutput true; types 8, 10, 13, 14 and
        /// 21 return false but flag noHardwareOutput when the toggle is checked and the mode is 0;
        /// all other types give false and false.
        /// </summary>
        private bool SimulationOutputUnavailable(out bool noHardwareOutput)
        {
            noHardwareOutput = false;

            if (SimulationOutputModeParameter != null)
            {
                int driveEncoderType = _mainViewModel.BasicSetup.DriveEncoderType.Value.AsInt;

                // && binds tighter than ||, so the last clause is the range 18 to 20 inclusive.
                if (driveEncoderType == 3 ||
                    driveEncoderType == 4 ||
                    driveEncoderType == 5 ||
                    driveEncoderType == 12 ||
                    driveEncoderType == 15 ||
                    driveEncoderType == 16 ||
                    driveEncoderType >= 18 && driveEncoderType <= 20)
                {
                    noHardwareOutput = true;
                    return true;
                }

                switch (driveEncoderType)
                {
                    case 8:
                    case 10:
                    case 13:
                    case 14:
                    case 21:
                        if (EncoderSimulationOutputOnCheckedState)
                        {
                            // Example: type 13 with the toggle checked and mode 0 gives
                            // noHardwareOutput true; the same type with mode 1, or with the toggle
                            // unchecked, gives false.
                            noHardwareOutput = SimulationModeParameter.Value.AsInt == 0;
                        }

                        break;
                }
            }

            return false;
        }

        /// <summary>
        /// Same resets as the unchecked branch of UpdateOutputAreaUI, but it neither refreshes the
        /// message nor calls RefreshAvailableSimulationSources, so it cannot re-enter the refresh
        /// chain.
        /// </summary>
        private void DisableOutputAreaUI()
        {
            OutputAreaVisibility = Visibility.Collapsed;

            if (SimulationModeParameter != null)
            {
                SimulationModeParameter.Value = new PValue(0);
                RaisePropertyChanged(() => SimulationModeParameter);
            }

            if (SimulationOutputModeParameter != null)
            {
                SimulationOutputModeParameter.Value = new PValue(0);
                RaisePropertyChanged(() => SimulationOutputModeParameter);
            }

            if (SimulationSourceParameterWrapper != null)
            {
                SimulationSourceParameterWrapper.PointerParameter.Value = new PValue(0);
                RaisePropertyChanged(() => SimulationSourceParameterWrapper);
            }
        }

        private void UpdatedSourceAreaUI()
        {
            if (SimulationModeParameter != null)
            {
                // Source selection is hidden in mode 0; with the toggle checked in that mode the
                // wrapper is pointed at P1Position, so mode 0 always uses that source while the
                // selector is hidden.
                SourceAreaVisibility = SimulationModeParameter.Value.AsInt == 0 ? Visibility.Collapsed : Visibility.Visible;
                if (EncoderSimulationOutputOnCheckedState)
                {
                    if (SimulationModeParameter.Value.AsInt == 0)
                    {
                        SimulationSourceParameterWrapper.SelectTargetParameter("P1Position");
                        RaisePropertyChanged(() => SimulationSourceParameterWrapper);
                    }
                }

                RaisePropertyChanged(() => SourceAreaVisibility);
            }
        }

        private void UpdateOutputComboboxUI()
        {
            if (SimulationOutputModeParameter != null)
            {
                RaisePropertyChanged(() => OutputOptionsList);

                // The output mode is reset to 0 when the options list changes, so a format picked
                // under the other list does not carry over.
                List<string> options = OutputOptionsList;
                // Reference comparison against the two fixed list instances; _lastOutputOptions
                // starts null, so the first call with a format parameter present always writes 0.
                if (options != _lastOutputOptions)
                {
                    _lastOutputOptions = options;
                    SimulationOutputModeParameter.Value = new PValue(0);
                    RaisePropertyChanged(() => SimulationOutputModeParameter);
                }
            }
        }
    }
}
