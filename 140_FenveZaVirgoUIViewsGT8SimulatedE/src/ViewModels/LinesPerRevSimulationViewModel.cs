using System.Windows;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.Parameters;

namespace FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.ViewModels
{
    using Strings = FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.Strings.SR;
    /// <summary>
    /// The view model for the lines per revolution simulation.
    /// </summary>
    internal sealed class LinesPerRevSimulationViewModel : ViewModelBase
    {
        #region private-field
        /// <summary>
        /// <see cref="EncoderMainViewModel"/>.
        /// </summary>
        private readonly EncoderMainViewModel _mainViewModel;
        /// <summary>
        /// <see cref="SimulationIncrementalModeParameter"/>.
        /// </summary>
        private ICachedToolParameter _simulationIncrementalModeParameter;

        /// <summary>
        /// <see cref="SimulationOutputLinesPerRevolutionParameter"/>.
        /// </summary>
        private ICachedToolParameter _simulationOutputLinesPerRevolutionParameter;

        /// <summary>
        /// <see cref="SimulationSamplePeriodParameter"/>.
        /// </summary>
        private ICachedToolParameter _simulationSamplePeriodParameter;

        /// <summary>
        /// The simple backing field for the <see cref="LinesPerRevVisibility"/>.
        /// </summary>
        private Visibility _visibility = Visibility.Collapsed;
        #endregion
        
        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="LinesPerRevSimulationViewModel"/> class.
        /// </summary>
        public LinesPerRevSimulationViewModel(EncoderMainViewModel viewModel)
        {
            // Keeps the owning main view model. The three parameters stay null until Initialise
            // assigns them.
            _mainViewModel = viewModel;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets <see cref="SimulationIncrementalModeParameter"/>.
        /// </summary>
        public ICachedToolParameter SimulationIncrementalModeParameter
        {
            get => _simulationIncrementalModeParameter;
            private set 
            {
                _simulationIncrementalModeParameter = value;
                RaisePropertyChanged(() => SimulationIncrementalModeParameter);
            }
        }

        /// <summary>
        /// Gets or sets <see cref="SimulationOutputLinesPerRevolutionParameter"/>.
        /// </summary>
        public ICachedToolParameter SimulationOutputLinesPerRevolutionParameter
        {
            get => _simulationOutputLinesPerRevolutionParameter;
            private set
            {
                _simulationOutputLinesPerRevolutionParameter = value;
                RaisePropertyChanged(() => SimulationOutputLinesPerRevolutionParameter);
            }
        }

        /// <summary>
        /// Gets or sets <see cref="SimulationSamplePeriodParameter"/>.
        /// </summary>
        public ICachedToolParameter SimulationSamplePeriodParameter
        {
            get => _simulationSamplePeriodParameter;
            private set
            {
                _simulationSamplePeriodParameter = value;
                RaisePropertyChanged(() => SimulationSamplePeriodParameter);
            }
        }

        /// <summary>
        /// Gets or sets the visibility of the lines per rev's combobox and the label in the UI.
        /// </summary>
        public Visibility LinesPerRevVisibility
        {
            get => _visibility;
            set
            {
                // Starts collapsed. The setter is public, so the owner decides when the lines per
                // rev controls appear.
                _visibility = value;
                RaisePropertyChanged(() => LinesPerRevVisibility);
            }
        }

        /// <summary>
        /// Form the tool tip for the lines per rev combobox.
        /// </summary>
        public string TooTipLpR
        {
            // Reads the lines per revolution parameter without a null check, so this getter throws
            // if it is bound before Initialise has run. The limits are converted to text before
            // formatting.
            get => string.Format(
                Strings.ToolTipFormat,
                SimulationOutputLinesPerRevolutionParameter.ToolTip,
                SimulationOutputLinesPerRevolutionParameter.Minimum.AsInt.ToString(),
                SimulationOutputLinesPerRevolutionParameter.Maximum.AsInt.ToString(),
                SimulationOutputLinesPerRevolutionParameter.UnitSymbol
            );
        }

        #endregion

        /// <summary>
        /// Each assignment goes through a private setter that raises its change notification, so
        /// bindings made before this call pick up the parameters.
        /// </summary>
        internal void Initialise(ParameterFactory parameterFactory)
        {
            SimulationIncrementalModeParameter = parameterFactory.CreateCachedParameter("EncSimulationIncrementalModeSelect");
            SimulationOutputLinesPerRevolutionParameter = parameterFactory.CreateCachedParameter("EncSimulationOutputLinesPerRevolution");
            SimulationSamplePeriodParameter = parameterFactory.CreateCachedParameter("EncSimulationSamplePeriod");
        }
    }
}
