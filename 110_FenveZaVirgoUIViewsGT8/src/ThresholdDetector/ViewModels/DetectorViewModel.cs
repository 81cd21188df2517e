/*
 * Holds the shared logic for one threshold detector page, and derived classes supply only the
 * title and the parameter names. After construction, Initialise must be called once with the main
 * view model. It builds the parameters from those names, registers each one with the main view
 * model and fills the two selection wrappers; after that the tool tip properties can be read. In
 * this class only the source and destination selection parameters report value changes, through
 * ResetAfterCommitNeeded, which the main view model turns into a device reset after the next
 * commit. The apply changes warning follows whether the device is connected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Core;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Tools;
using FenveZa.Virgo.UI.Views.GT8.ThresholdDetector.Parameters;
using FenveZa.Virgo.UI.Views.GT8.ThresholdDetector.Strings;
using System.Globalization;
using System.Collections.ObjectModel;
using FenveZa.Parameters;

namespace FenveZa.Virgo.UI.Views.GT8.ThresholdDetector.ViewModels
{
    // Please add a concrete ViewModel for each detector that derives from DetectorViewModel
    public abstract class DetectorViewModel : ViewModelBase
    {
        /// <summary>
        /// Both wrappers are filled by the IoC.SatisfyImports call in the constructor, not by
        /// composition of this class, because detectors are created with new.
        /// </summary>
        [Import] private ParameterSelectionWrapper _sourceParameterWrapper;
        [Import] private ParameterSelectionWrapper _destinationParameterWrapper;
        
        protected DetectorViewModel()
        {
            // This runs in the base constructor, so the imported wrappers are ready before
            // Initialise, and it does not depend on the abstract name properties.
            IoC.SatisfyImports(this);
        }

        public abstract string DetectorTitle { get; }

        public IToolParameter OutputParameter { get; private set; }

        protected abstract string OutputParameterName { get; }

        public ParameterSelectionWrapper SourceParameterWrapper { get { return _sourceParameterWrapper; } }

        protected abstract string SourceParameterName { get; }

        public IToolParameter LevelParameter { get; private set; }

        protected abstract string LevelParameterName { get;}

        /// <summary>
        /// Indicates if an event to reset the device is needed. This is require when changes 
        /// to values that require a device reset are changed, as the new values will not 
        /// take effect until a device reset.
        /// </summary>
        public event EventHandler ResetAfterCommitNeeded;

        /// <summary>
        /// Before Initialise, LevelParameter is null and reading this property throws. The limits
        /// are printed as whole numbers through AsInt with the invariant culture, so the level
        /// range is shown the same way in every locale.
        /// </summary>
        public string LevelToolTip
        {
            get 
            { 
                return string.Format(SR.ToolTipFormat,
                                     LevelParameter.ToolTip,
                                     LevelParameter.Minimum.AsInt.ToString(CultureInfo.InvariantCulture),
                                     LevelParameter.Maximum.AsInt.ToString(CultureInfo.InvariantCulture),
                                     LevelParameter.UnitSymbol);
            }
        }

        public IToolParameter HysteresisParameter { get; private set; }

        protected abstract string HysteresisParameterName { get; }

        /// <summary>
        /// Uses the fixed SR.HysteresisToolTip text instead of the parameter's own tool tip, but
        /// formats the range the same way and also needs Initialise to have run first.
        /// </summary>
        public string HysteresisToolTip
        {
            get
            {
                return string.Format(SR.ToolTipFormat,
                                     SR.HysteresisToolTip,
                                     HysteresisParameter.Minimum.AsInt.ToString(CultureInfo.InvariantCulture),
                                     HysteresisParameter.Maximum.AsInt.ToString(CultureInfo.InvariantCulture),
                                     HysteresisParameter.UnitSymbol);
            }
        }

        public IToolParameter OutputInvertParameter { get; private set; }

        protected abstract string OutputInvertParameterName { get; }

        public ParameterSelectionWrapper DestinationParameterWrapper { get { return _destinationParameterWrapper; } }

        protected abstract string DestinationParameterName { get; }
        
        public bool ApplyChangesWarningVisibility { get; private set; }

        /// <summary>
        /// Each parameter is created against mainViewModel.ViewDevice and passed to
        /// AddValidParameter. The output, level, hysteresis and invert parameters are assigned
        /// whatever AddValidParameter returns, but the selection parameters are wired up only when
        /// it returns true.
        /// </summary>
        public void Initialise(ThresholdDetectorMainViewModel mainViewModel)
        {
            // Apply Changes Warning
            ApplyChangesWarningVisibility = mainViewModel.ViewDevice.OnlineState == FenveZa.Common.Devices.OnlineState.Connected;
            mainViewModel.ViewDevice.OnlineStateChanged += OnViewData_OnlineStateChanged;

            // Output
            OutputParameter = new LiveThresholdDetectorParameter(OutputParameterName, mainViewModel.ViewDevice);
            mainViewModel.AddValidParameter(OutputParameter);

            // Source
            var sourceFavoriteParameters = CreateSourceFavoriteParameters(mainViewModel);
            InitialiseParameterWrapper(mainViewModel, SourceParameterName, SourceParameterWrapper, sourceFavoriteParameters);

            // Level
            // this is cached, because it requires a reset to modify it
            LevelParameter = new CachedThresholdDetectorParameter(LevelParameterName, mainViewModel.ViewDevice);
            mainViewModel.AddValidParameter(LevelParameter);
            
            // Hysteresis
            // this is cached, because it requires a reset to modify it
            HysteresisParameter = new CachedThresholdDetectorParameter(HysteresisParameterName, mainViewModel.ViewDevice);
            mainViewModel.AddValidParameter(HysteresisParameter);
            
            // Output invert
            // this is cached, because it requires a reset to modify it
            OutputInvertParameter = new CachedThresholdDetectorParameter(OutputInvertParameterName, mainViewModel.ViewDevice);
            mainViewModel.AddValidParameter(OutputInvertParameter);

            // Destination
            // this is cached, because it requires a reset to modify it
            var destinationFavoriteParameters = CreateDestinationFavoriteParameters(mainViewModel);
            InitialiseParameterWrapper(mainViewModel, DestinationParameterName, DestinationParameterWrapper, destinationFavoriteParameters);

            // finally, raise the property changed events of all view model properties, to indicate they are now initialised
            RaiseAllPropertiesChanged();
        }
        
        /// <summary>
        /// Both favourites helpers pass a fixed list of names to the main view model, which builds
        /// the collection; the names are handed over in the order listed.
        /// </summary>
        private static ObservableCollection<IParameter> CreateSourceFavoriteParameters(
            ThresholdDetectorMainViewModel mainViewModel)
        {
            var favoriteParameterNames = new List<string>()
            {
                "FreqSlavingDemand",
                "FinalSpeedRef",
                "SpeedFeedback",
                "TorqueProducingCurrent",
                "AnalogueInput1",
                "AnalogueInput2",
                "AnalogueInput3",
            };

            return mainViewModel.CreateFavoriteParameters(favoriteParameterNames);
        }
        
        private static ObservableCollection<IParameter> CreateDestinationFavoriteParameters(
            ThresholdDetectorMainViewModel mainViewModel)
        {
            var favoriteParameterNames = new List<string>()
            {
                "Run"
            };

            return mainViewModel.CreateFavoriteParameters(favoriteParameterNames);
        }

        private void InitialiseParameterWrapper(
            ThresholdDetectorMainViewModel mainViewModel,
            string parameterName, 
            ParameterSelectionWrapper parameterSelectionWrapper,
            ObservableCollection<IParameter> favoriteParameters)
        {
            var parameter = new CachedThresholdDetectorParameter(parameterName, mainViewModel.ViewDevice);
            // When the main view model rejects the parameter, the wrapper is left uninitialised
            // and no change handler is attached, so that selection never requests a reset.
            if (mainViewModel.AddValidParameter(parameter))
            {
                // The handler is attached before the wrapper is initialised, so a value change
                // raised while the wrapper initialises would also raise ResetAfterCommitNeeded,
                // although the main view model has not subscribed yet during Initialise.
                parameter.ParameterValueChanged += OnParameterNeedingReset_ParameterValueChanged;
                parameterSelectionWrapper.Initialise(mainViewModel.ViewDevice, parameter, favoriteParameters);
            }
        }
        
        private void OnViewData_OnlineStateChanged(object sender, FenveZa.Common.Devices.OnlineState state)
        {
            // Only the Connected state shows the warning; any other OnlineState value hides it.
            ApplyChangesWarningVisibility = state == FenveZa.Common.Devices.OnlineState.Connected;
        }

        private void OnParameterNeedingReset_ParameterValueChanged(object sender, DriveViewCommon.Parameters.Events.ParameterValueChangedEventArgs e)
        {
            // The null check skips raising when nothing has subscribed; the event carries no
            // details, only that a reset is wanted.
            if (ResetAfterCommitNeeded != null)
            {
                ResetAfterCommitNeeded(this, new EventArgs());            
            }        
        }
    }
}
