using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.Parameters;
using System;
using System.Windows;

namespace FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.ViewModels
{
    using Strings = FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.Strings.SR;
    /// <summary>
    /// View model for the hardware divider and marker lock settings. Both parameters stay null
    /// until Initialise runs, so the tooltip and divider value getters must not be read before
    /// then.
    /// </summary>
    internal sealed class HardwareSimulationViewModel : ViewModelBase
    {
        #region private-field

        /// <summary>
        /// <see cref="EncoderMainViewModel"/>.
        /// </summary>
        private readonly EncoderMainViewModel _mainViewModel;

        /// <summary>
        /// <see cref="SimulationHardwareDividerParameter"/>.
        /// </summary>
        private ICachedToolParameter _simulationHardwareDividerParameter;

        /// <summary>
        /// The simple backing field for <see cref="SimulationHardwareMarkerLockParameter"/>.
        /// </summary>
        private ICachedToolParameter _simulationHardwareMarkerLockParameter;

        /// <summary>
        /// The simple backing field for the <see cref="HardwareVisibility"/>.
        /// </summary>
        private Visibility _visibility = Visibility.Collapsed;

        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="HardwareSimulationViewModel" /> class.
        /// </summary>
        public HardwareSimulationViewModel(EncoderMainViewModel viewModel)
        {
            _mainViewModel = viewModel;
        }
        #endregion

        #region Properties

        public ICachedToolParameter SimulationHardwareDividerParameter
        {
            get => _simulationHardwareDividerParameter;
            set
            {
                _simulationHardwareDividerParameter = value;
                RaisePropertyChanged(() => SimulationHardwareDividerParameter);
                // HardwareDivValue is derived from the divider, so it is re-raised here. It shows
                // 2 raised to the divider value, e.g. a divider of 3 shows "8".
                RaisePropertyChanged(() => HardwareDivValue);
            }
        }

        /// <summary>
        /// Gets or sets <see cref="SimulationHardwareMarkerLockParameter"/>.
        /// </summary>
        public ICachedToolParameter SimulationHardwareMarkerLockParameter
        {
            get => _simulationHardwareMarkerLockParameter;
            private set
            {
                _simulationHardwareMarkerLockParameter = value;
                RaisePropertyChanged(() => SimulationHardwareMarkerLockParameter);
            }
        }

        /// <summary>
        /// Gets the tooltip for the hardware divider.
        /// </summary>
        public string ToolTipHwDivider
        {
            // The hardware addendum is appended to the parameter's own tooltip before formatting,
            // and the limits are passed as whole numbers.
            get => string.Format
            (Strings.ToolTipFormat,
                SimulationHardwareDividerParameter.ToolTip + Strings.HwSimAddendum,
                SimulationHardwareDividerParameter.Minimum.AsInt,
                SimulationHardwareDividerParameter.Maximum.AsInt,
                SimulationHardwareDividerParameter.UnitSymbol
            );
        }

        /// <summary>
        /// Gets the indicative line to line distance.
        /// </summary>
        public string HardwareDivValue => Math.Pow(2, Convert.ToDouble(SimulationHardwareDividerParameter.Value.AsInt)).ToString();

        /// <summary>
        /// Gets or sets the visibility of the hardware' marker lock combobox and the label in the UI.
        /// </summary>
        public Visibility HardwareVisibility
        {
            get => _visibility;
            set
            {
                _visibility = value;
                RaisePropertyChanged(() => HardwareVisibility);
            }
        }
        #endregion

        internal void Initialise(ParameterFactory parameterFactory)
        {
            // Assigning through the property also raises HardwareDivValue, so the divider text
            // refreshes once the parameter exists.
            SimulationHardwareDividerParameter = parameterFactory.CreateCachedParameter("EncSimulationHardwareDivider");
            SimulationHardwareMarkerLockParameter = parameterFactory.CreateCachedParameter("EncSimulationHardwareMarkerLock");
        }

        /// <summary>
        /// Only re-raises the marker lock notification; no parameter value is read or written.
        /// </summary>
        private void RefreshHardwareDivider()
        {
            RaisePropertyChanged(() => SimulationHardwareMarkerLockParameter);
        }
    }
}
