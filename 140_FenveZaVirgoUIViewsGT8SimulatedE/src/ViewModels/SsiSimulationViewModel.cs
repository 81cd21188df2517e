using System.Linq.Expressions;
using System.Windows;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.Parameters;
using FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.ViewModels
{
    /// <summary>
    /// Holds the cached parameters for SSI-mode encoder simulation and builds their range tooltips.
    /// The parameter properties stay null until Initialise has run.
    /// </summary>
    internal sealed class SsiSimulationViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Reference to the main View Model.
        /// </summary>
        private EncoderMainViewModel _mainViewModel;

        /// <summary>
        /// The parameter to use for number of "turn bits sent" for SSI simulation
        /// </summary>
        private ICachedToolParameter _simulationSsiTurnsBitsParameter;

        /// <summary>
        /// The parameter to use for number of comms bits for SSI simulation
        /// </summary>
        private ICachedToolParameter _simulationSsiCommsBitsParameter;

        /// <summary>
        /// The parameter to use for the simulation sample period.
        /// </summary>
        private ICachedToolParameter _simulationSamplePeriodParameter;

        /// <summary>
        /// SsiVisibility visibility state.
        /// </summary>
        private Visibility _visibility = Visibility.Collapsed;

        #endregion

        #region Initialization

        /// <summary>
        /// Initializes a new instance of the <see cref="SsiSimulationViewModel"/> class.
        /// </summary>
        public SsiSimulationViewModel(EncoderMainViewModel viewModel)
        {
            _mainViewModel = viewModel;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the parameter to use for number of "turn bits sent" for SSI simulation.
        /// </summary>
        public ICachedToolParameter SimulationSsiTurnsBitsParameter
        {
            get
            {
                return _simulationSsiTurnsBitsParameter;
            }

            private set
            {
                _simulationSsiTurnsBitsParameter = value;
                // Raising the notification here lets bindings see the parameter once Initialise
                // assigns it.
                this.RaisePropertyChanged(() => this.SimulationSsiTurnsBitsParameter);
            }
        }

        /// <summary>
        /// Gets the parameter to use for number of comms bits for SSI simulation.
        /// </summary>
        public ICachedToolParameter SimulationSsiCommsBitsParameter
        {
            get
            {
                return _simulationSsiCommsBitsParameter;
            }

            private set
            {
                _simulationSsiCommsBitsParameter = value;
                this.RaisePropertyChanged(() => this.SimulationSsiCommsBitsParameter);
            }
        }

        /// <summary>
        /// Gets the parameter to use for the simulation sample period.
        /// </summary>
        public ICachedToolParameter SimulationSamplePeriodParameter
        {
            get
            {
                return _simulationSamplePeriodParameter;
            }

            private set
            {
                _simulationSamplePeriodParameter = value;
                this.RaisePropertyChanged(() => this.SimulationSamplePeriodParameter);
            }
        }

        /// <summary>
        /// Reading this before Initialise throws, because the parameter is still null. A null or
        /// empty parameter tooltip falls back to the caption, and the limits are shown through
        /// AsInt.
        /// </summary>
        public string CommsBitsToolTip
        {
            get
            {
                var caption = string.IsNullOrEmpty(SimulationSsiCommsBitsParameter.ToolTip)
                                  ? SimulationSsiCommsBitsParameter.Caption
                                  : SimulationSsiCommsBitsParameter.ToolTip;

                return string.Format(SR.ToolTipFormat,
                                     caption,
                                     SimulationSsiCommsBitsParameter.Minimum.AsInt,
                                     SimulationSsiCommsBitsParameter.Maximum.AsInt,
                                     SimulationSsiCommsBitsParameter.UnitSymbol);
            }
        }

        /// <summary>
        /// This follows the same rules as CommsBitsToolTip.
        /// </summary>
        public string TurnBitsToolTip
        {
            get
            {
                var caption = string.IsNullOrEmpty(SimulationSsiTurnsBitsParameter.ToolTip)
                                  ? SimulationSsiTurnsBitsParameter.Caption
                                  : SimulationSsiTurnsBitsParameter.ToolTip;

                return string.Format(SR.ToolTipFormat,
                                     caption,
                                     SimulationSsiTurnsBitsParameter.Minimum.AsInt,
                                     SimulationSsiTurnsBitsParameter.Maximum.AsInt,
                                     SimulationSsiTurnsBitsParameter.UnitSymbol);
            }
        }

        public Visibility SSIVisibility
        {
            get
            {
                return _visibility;
            }

            // The change notification is raised on every assignment, even when the value is
            // unchanged.
            set
            {
                _visibility = value;
                this.RaisePropertyChanged(() => this.SSIVisibility);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initialise the class.
        /// </summary>
        /// <param name="parameterFactory">The parameter factory for the current drive and mode.</param>
        internal void Initialise(ParameterFactory parameterFactory)
        {
            // The names must match parameters known to the factory. The tooltip properties raise
            // no change notification of their own, so they are correct only when read after this
            // call.
            SimulationSsiTurnsBitsParameter = parameterFactory.CreateCachedParameter("EncSimulationSsiTurnsBits");
            SimulationSsiCommsBitsParameter = parameterFactory.CreateCachedParameter("EncSimulationSsiCommsBits");
            // RatioSimulationViewModel also creates this parameter by the same name.
            SimulationSamplePeriodParameter = parameterFactory.CreateCachedParameter("EncSimulationSamplePeriod");
        }

        #endregion
    }
}
