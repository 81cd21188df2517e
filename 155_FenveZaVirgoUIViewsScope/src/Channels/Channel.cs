/*
 * A view-model base class for one scope trace channel. It holds the channel's line brush, whether
 * the trace is visible, whether trace data exists, and the measurement and time readouts shown for
 * it. The constructor asks the IoC container to fill the imported ParameterSelectionWrapper.
 * Initialise must then run: it sets the brush from the subclass's default color and builds the
 * live trace-source parameter from the subclass's parameter name. Setting HasTraceData also drives
 * IsTraceVisible, and both re-notify MeasurementValue and TimeValue because those getters depend
 * on them.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Windows.Media;
using FenveZa.Core;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Tools;
using FenveZa.Virgo.UI.Views.Scope.Parameters;
using FenveZa.Virgo.UI.Views.Scope.ViewModels;
using CommonTools = FenveZa.Common.Utils;
using NLog;
using Strings_SR = FenveZa.Virgo.UI.Views.Scope.Strings.SR;

namespace FenveZa.Virgo.UI.Views.Scope.Channels
{
    public abstract class Channel : CommonTools.MVVM.ViewModels.ViewModelBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Filled by IoC.SatisfyImports in the constructor. MeasurementValue and TimeValue
        /// dereference it on every read, so it must be set before the view binds to them.
        /// </summary>
        [Import]
        private ParameterSelectionWrapper _traceSourceParameterWrapper;

        /// <summary>
        /// Raw readout text as assigned by the setter. The getter adds the unit only when it
        /// returns the value.
        /// </summary>
        private string _measurementValue = string.Empty;
        private string _timeValue = string.Empty;
        /// <summary>
        /// Stays null until Initialise runs or the setter is used.
        /// </summary>
        private SolidColorBrush _selectedBrush;
        private bool _isTraceVisible;
        private bool _hasTraceData;

        protected Channel()
        {
            // Runs before any derived constructor body, so the imported wrapper already exists
            // when a subclass constructor runs.
            IoC.SatisfyImports(this);
        }

        /// <summary>
        /// Raised from the SelectedBrush setter, after its PropertyChanged notification.
        /// </summary>
        public event EventHandler SelectedBrushChanged;

        public abstract int ChannelNumber
        {
            get;
        }

        public ParameterSelectionWrapper TraceSourceParameterWrapper
        {
            get
            {
                return this._traceSourceParameterWrapper;
            }
            set
            {
                this._traceSourceParameterWrapper = value;
            }
        }

        internal abstract string ChartLineColorUserSettingsKey { get; }

        public SolidColorBrush SelectedBrush
        {
            get
            {
                return this._selectedBrush;
            }

            set
            {
                // No equality check here: every assignment, even of the same brush, raises
                // PropertyChanged and SelectedBrushChanged.
                this._selectedBrush = value;
                this.RaisePropertyChanged(() => this.SelectedBrush);
                this.RaiseEvent(this.SelectedBrushChanged);
            }
        }

        public bool IsTraceVisible
        {
            get
            {
                return this._isTraceVisible;
            }

            set
            {
                if (this._isTraceVisible != value)
                {
                    this._isTraceVisible = value;
                    this.RaisePropertyChanged(() => this.IsTraceVisible);
                    // The readout getters return empty text while the trace is hidden, so their
                    // bindings must refresh whenever visibility changes.
                    this.RaisePropertyChanged(() => this.MeasurementValue);
                    this.RaisePropertyChanged(() => this.TimeValue);
                }
            }
        }

        public bool HasTraceData
        {
            get
            {
                return this._hasTraceData;
            }

            set
            {
                if (this._hasTraceData != value)
                {
                    this._hasTraceData = value;
                    this.RaisePropertyChanged(() => this.HasTraceData);
                    // Visibility follows the data: gaining data shows the trace and losing data
                    // hides it. A user can still change IsTraceVisible afterwards.
                    this.IsTraceVisible = this.HasTraceData;
                    this.RaisePropertyChanged(() => this.MeasurementValue);
                    this.RaisePropertyChanged(() => this.TimeValue);
                }
            }
        }

        public string MeasurementValue
        {
            get
            {
                // A readout appears only when a parameter selection exists, the trace is visible
                // and the selected parameter number is not zero; otherwise it is empty text.
                if (this.TraceSourceParameterWrapper.ParameterSelection != null && IsTraceVisible && this.TraceSourceParameterWrapper.ParameterSelection.ParameterNumber.Parameter != 0)
                {
                     // With no target parameter the unit is empty, so the raw value is returned
                     // without a trailing space.
                     string unit = this.TraceSourceParameterWrapper.TargetParameter != null ? this.TraceSourceParameterWrapper.TargetParameter.UnitSymbol : string.Empty;
                    
                    if(unit.Length > 0)
                    {
                        // For example, raw "12.5" with unit "V" gives "12.5 V".
                        return string.Format("{0} {1}", this._measurementValue, unit);
                    }

                    return this._measurementValue;
                }

                return string.Empty;
            }

            set
            {
                this._measurementValue = value;
                this.RaisePropertyChanged(() => this.MeasurementValue);
            }
        }

        public string TimeValue
        {
            get
            {
                if (this.TraceSourceParameterWrapper.ParameterSelection != null && IsTraceVisible && this.TraceSourceParameterWrapper.ParameterSelection.ParameterNumber.Parameter != 0)
                {
                    // The time unit is always appended, so a raw "0.25" becomes "0.25" followed by
                    // a space and the localized time unit symbol.
                    return string.Format("{0} {1}", this._timeValue, Strings_SR.TimeUnitSymbol);
                }

                return string.Empty;
            }

            set
            {
                this._timeValue = value;
                this.RaisePropertyChanged(() => this.TimeValue);
            }
        }

        protected abstract string TraceSourceParameterName { get; }

        protected abstract Color DefaultColor { get; }

        internal void Initialise(MainViewModel mainViewModel, ObservableCollection<FenveZa.Parameters.IParameter> favoriteParameters)
        {
            // Writes the field directly, so no PropertyChanged or SelectedBrushChanged fires
            // during initialisation.
            this._selectedBrush = new SolidColorBrush(DefaultColor);

            LiveScopeParameter channelTraceSourceParameter = new LiveScopeParameter(this.TraceSourceParameterName, mainViewModel.ViewDevice);
            // If the main view model rejects the parameter, the wrapper is left uninitialised.
            if (mainViewModel.AddValidParameter(channelTraceSourceParameter))
            {
                this.TraceSourceParameterWrapper.Initialise(mainViewModel.ViewDevice, channelTraceSourceParameter, favoriteParameters);
            }
        }

        private void RaiseEvent(EventHandler eventHandler)
        {
            // A copy of the delegate is tested, so raising with no subscribers does nothing.
            if (eventHandler != null)
            {
                eventHandler(this, EventArgs.Empty);
            }
        }
    }
}
