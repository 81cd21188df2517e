using System.Linq.Expressions;
using System.Windows;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.Parameters;
using FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.ViewModels
{
    /// <summary>
    /// Holds the cached parameters for ratio-mode encoder simulation and builds their range
    /// tooltips. Every parameter property stays null until Initialise has run.
    /// </summary>
    internal sealed class RatioSimulationViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Reference to the main View Model.
        /// </summary>
        private EncoderMainViewModel _mainViewModel;

        /// <summary>
        /// The parameter to use for the simulation numerator
        /// </summary>
        private ICachedToolParameter _simulationNumeratorParameter;

        /// <summary>
        /// The parameter to use for the simulation denominator.
        /// </summary>
        private ICachedToolParameter _simulationDenominatorParameter;

        /// <summary>
        /// The parameter to use for the simulation rollover limit.
        /// </summary>
        private ICachedToolParameter _simulationOutputRolloverLimitParameter;

        /// <summary>
        /// The parameter to use for the simulation sample period.
        /// </summary>
        private ICachedToolParameter _simulationSamplePeriodParameter;

        /// <summary>
        /// Ratio Visibility State.
        /// </summary>
        private Visibility _visibility = Visibility.Collapsed;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="RatioSimulationViewModel"/> class.
        /// </summary>
        public RatioSimulationViewModel(EncoderMainViewModel viewModel)
        {
            _mainViewModel = viewModel;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the visibility of the Ratio simulation.
        /// </summary>
        public Visibility RatioVisibility
        {
            get
            {
                return _visibility;
            }

            set
            {
                _visibility = value;
                // The change notification is raised on every assignment, even when the value is
                // unchanged.
                this.RaisePropertyChanged(() => this.RatioVisibility);
            }
        }

        /// <summary>
        /// Gets the parameter to use for the simulation numerator
        /// </summary>
        public ICachedToolParameter SimulationNumeratorParameter
        {
            get
            {
                return _simulationNumeratorParameter;
            }

            // Raising the notification here lets bindings pick up the parameter when Initialise
            // assigns it after the view has bound.
            private set
            {
                _simulationNumeratorParameter = value;
                this.RaisePropertyChanged(() => this.SimulationNumeratorParameter);
            }
        }

        /// <summary>
        /// Gets the parameter to use for the simulation denominator.
        /// </summary>
        public ICachedToolParameter SimulationDenominatorParameter
        {
            get
            {
                return _simulationDenominatorParameter;
            }

            private set
            {
                _simulationDenominatorParameter = value;
                this.RaisePropertyChanged(() => this.SimulationDenominatorParameter);
            }
        }
        
        /// <summary>
        /// Gets the parameter to use for the simulation rollover limit.
        /// </summary>
        public ICachedToolParameter SimulationOutputRolloverLimitParameter
        {
            get
            {
                return _simulationOutputRolloverLimitParameter;
            }

            private set
            {
                _simulationOutputRolloverLimitParameter = value;
                this.RaisePropertyChanged(() => this.SimulationOutputRolloverLimitParameter);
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
        /// Reading this before Initialise has run throws a NullReferenceException, because the
        /// parameter is still null. With the format "{0} (Min: {1} Max: {2} {3})", a caption of
        /// "Denominator", limits 1 and 65535 and an empty unit, the result is "Denominator (Min: 1
        /// Max: 65535 )".
        /// </summary>
        public string DenominatorToolTip
        {
            get
            {
                // A null or empty parameter tooltip falls back to the caption. A non-empty tooltip
                // replaces the caption entirely.
                var caption = string.IsNullOrEmpty(SimulationDenominatorParameter.ToolTip)
                                  ? SimulationDenominatorParameter.Caption
                                  : SimulationDenominatorParameter.ToolTip;

                return string.Format(SR.ToolTipFormat,
                                     caption,
                                     SimulationDenominatorParameter.Minimum.AsInt,
                                     SimulationDenominatorParameter.Maximum.AsInt,
                                     SimulationDenominatorParameter.UnitSymbol);
            }
        }

        /// <summary>
        /// This follows the same rules as DenominatorToolTip and throws if it is read before
        /// Initialise.
        /// </summary>
        public string NumeratorToolTip
        {
            get
            {
                var caption = string.IsNullOrEmpty(SimulationNumeratorParameter.ToolTip)
                                  ? SimulationNumeratorParameter.Caption
                                  : SimulationNumeratorParameter.ToolTip;

                return string.Format(SR.ToolTipFormat,
                                     caption,
                                     SimulationNumeratorParameter.Minimum.AsInt,
                                     SimulationNumeratorParameter.Maximum.AsInt,
                                     SimulationNumeratorParameter.UnitSymbol);
            }
        }

        /// <summary>
        /// This follows the same rules as DenominatorToolTip and throws if it is read before
        /// Initialise.
        /// </summary>
        public string RolloverLimToolTip
        {
            get
            {
                var caption = string.IsNullOrEmpty(SimulationOutputRolloverLimitParameter.ToolTip)
                                  ? SimulationOutputRolloverLimitParameter.Caption
                                  : SimulationOutputRolloverLimitParameter.ToolTip;

                return string.Format(SR.ToolTipFormat,
                                     caption,
                                     SimulationOutputRolloverLimitParameter.Minimum.AsInt,
                                     SimulationOutputRolloverLimitParameter.Maximum.AsInt,
                                     SimulationOutputRolloverLimitParameter.UnitSymbol);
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
            // no change notification of their own, so they are correct only when first read after
            // this has run.
            SimulationNumeratorParameter = parameterFactory.CreateCachedParameter("EncSimulationNumerator");
            SimulationDenominatorParameter = parameterFactory.CreateCachedParameter("EncSimulationDenominator");
            SimulationOutputRolloverLimitParameter = parameterFactory.CreateCachedParameter("EncSimulationOutputRolloverLimit");
            // SsiSimulationViewModel also creates the sample period under the same name.
            SimulationSamplePeriodParameter = parameterFactory.CreateCachedParameter("EncSimulationSamplePeriod");
        }

        #endregion
    }
}
