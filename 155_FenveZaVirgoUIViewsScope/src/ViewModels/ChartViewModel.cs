using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.UI.Views.Scope.Channels;
using FenveZa.Virgo.UI.Views.Scope.Common;
using FenveZa.Virgo.UI.Views.Scope.Strings;
using FenveZa.Virgo.UI.Views.Scope.Traces;

namespace FenveZa.Virgo.UI.Views.Scope.ViewModels
{
    /// <summary>
    /// Chart of the four scope traces. Each trace is scaled to a percentage of its own peak
    /// magnitude so that all of them share one Y axis.
    /// </summary>
    public class ChartViewModel : ViewModelBase
    {
        #region Variables declaration

        private readonly MainViewModel _mainViewModel;

        private readonly TraceWrapper[] _traceWrappers;

        private double _maxYaxisLimit;
        private double _minYaxisLimit;
        private string _chartTitle;
        private Visibility _visible = Visibility.Collapsed;
        private ObservableCollection<KeyValue1Value2<double, double, double>> _triggerValues = new ObservableCollection<KeyValue1Value2<double, double, double>>();
        private bool _hasTraceMarksEnabled;

        #endregion

        public ChartViewModel(MainViewModel mainViewModel)
        {
            Trace = string.Empty;

            _minYaxisLimit = 0;
            _maxYaxisLimit = 0;

            _mainViewModel = mainViewModel;

            // Needs mainViewModel.ChannelManager to be initialised already; one trace wrapper is
            // made per channel, in channel order.
            _traceWrappers = CreateTraceWrappers(mainViewModel);

            ChartTitle = mainViewModel.IsDeviceOnline ? SR.SR_Live : string.Empty;
        }

        #region Public Properties

        /// <summary>
        /// Returns a reference to the MainViewModel.
        /// </summary>
        public MainViewModel MainVm
        {
            get { return _mainViewModel; }
        }

        /// <summary>
        /// A new array is built on every read, so it reflects the current DataValuesTrace of each
        /// wrapper.
        /// </summary>
        public ObservableCollection<KeyValue1Value2<double, double, double>>[] DataValuesTraces
        {
            get
            {
                var traces = new System.Collections.Generic.List<ObservableCollection<KeyValue1Value2<double, double, double>>>();
                foreach (TraceWrapper entry in _traceWrappers)
                {
                    traces.Add(entry.DataValuesTrace);
                }

                return traces.ToArray<ObservableCollection<KeyValue1Value2<double, double, double>>>(); ;
            }
        }

        public ObservableCollection<KeyValue1Value2<double, double, double>> TriggerValues
        {
            // Values for trigger line.
            get
            {
                return _triggerValues;
            }
            set
            {
                _triggerValues = value;
                RaisePropertyChanged(() => TriggerValues);
            } 
        }

        public string Trace { get; set; }



        /// <summary>
        /// Gets or sets a value indicating whether the chart should be visible or not.
        /// It is mostly used to reload previous saved values( useful for comparing between juat saved values 
        /// and old values.
        /// </summary>
        public Visibility Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                RaisePropertyChanged(() => Visible);
            }
        }


        public string ChartTitle
        {
            // Gets or sets the charts title
            get { return _chartTitle; }
            set
            {
                _chartTitle = value;
                RaisePropertyChanged(() => ChartTitle);
            } 
        }


        /// <summary>
        /// returns a reference to the traceWrappers        
        /// </summary>
        public TraceWrapper[] TraceWrappers
        {
            get { return _traceWrappers; }
        }

        /// <summary>
        ///      Is true if any trace is displaying marks, otherwise false. 
        /// </summary>
        public bool HasTraceMarksEnabled
        {
            get { return _hasTraceMarksEnabled; }
            set
            {
                _hasTraceMarksEnabled = value;
                RaisePropertyChanged(() => HasTraceMarksEnabled);
            } 
        }

        #endregion

        #region Public Methods


        /// <summary>
        /// Puts logged data from MainViewModel variables into the chart traces according to data type of each trace.
        ///     Does nothing if there is no file data, or if there is, but it has not been extracted. 
        /// </summary>
        public void RefreshData()
        {
            if (_mainViewModel.ScopeFileData != null && _mainViewModel.ScopeFileData.Status == LoggerFileDataStatus.DataExtracted)
            {
                // Assumes at least four trace wrappers; with fewer channels this indexing throws.
                TraceWrappers[0].DataValuesTrace = _mainViewModel.ScopeFileData.DataValuesTrace1;
                TraceWrappers[1].DataValuesTrace = _mainViewModel.ScopeFileData.DataValuesTrace2;
                TraceWrappers[2].DataValuesTrace = _mainViewModel.ScopeFileData.DataValuesTrace3;
                TraceWrappers[3].DataValuesTrace = _mainViewModel.ScopeFileData.DataValuesTrace4;

                // Overall real-world extremes across all traces. Max() and Min() throw when the
                // sequences are empty.
                double maxValue = _mainViewModel.ScopeFileData.MaxValuesInTraces.Select(item => item).Max();
                double minValue = _mainViewModel.ScopeFileData.MinValuesInTraces.Select(item => item).Min();


                // The axis limits are reset before the loop, because NormaliseData only ever
                // widens them.
                _minYaxisLimit = 0;
                _maxYaxisLimit = 0;
                var count = TraceWrappers.Count();

                for (int index = 0; index < count; index++)
                {
                    // The limits are taken from the file for each trace by index, so
                    // MinValuesInTraces and MaxValuesInTraces must have at least as many entries
                    // as there are wrappers.
                    NormaliseData(TraceWrappers[index].DataValuesTrace,
                        _mainViewModel.ScopeFileData.MinValuesInTraces[index],
                        _mainViewModel.ScopeFileData.MaxValuesInTraces[index]);
                }

                TriggerValues.Clear();
                // The trigger line is a vertical segment at the trigger time. Value1 holds raw
                // extremes and Value2 holds percentage limits, each widened by 10%; a zero limit
                // becomes -1 or +1, so the line never collapses to a point.
                TriggerValues.Add(new KeyValue1Value2<double, double, double>(_mainViewModel.ScopeFileData.TriggerPointAsTimeBase, minValue == 0 ? -1 : minValue * 1.1, _minYaxisLimit == 0 ? -1 : _minYaxisLimit * 1.1));
                TriggerValues.Add(new KeyValue1Value2<double, double, double>(_mainViewModel.ScopeFileData.TriggerPointAsTimeBase, maxValue == 0 ? 1 : maxValue * 1.1, _maxYaxisLimit == 0 ? 1 : _maxYaxisLimit * 1.1));

                // The views are notified only after all the traces and the trigger line are
                // filled, so the chart redraws once with consistent data.
                NotifyChanges();


                // A trace with no target parameter keeps its previous legend title.
                foreach (TraceWrapper trace in TraceWrappers)
                {
                    if (trace.Channel.TraceSourceParameterWrapper.TargetParameter != null)
                    {
                        trace.ChartLegendTraceTitle = string.Format(SR.ChartLegendTitleFormat,
                                                                    trace.Channel.TraceSourceParameterWrapper
                                                                        .TargetParameter.Caption, trace.Channel.TraceSourceParameterWrapper
                                                                            .ParameterSelection.ParameterNumber);
                    }
                }
            }
        }


        /// <summary>
        /// Clears the collections from data values. 
        /// </summary>
        public void ClearTheData()
        {
            foreach (TraceWrapper traceWrapper in TraceWrappers)
            {
                // This clears the collections that were assigned from the file data, so the file
                // data's own trace collections are emptied too.
                traceWrapper.DataValuesTrace.Clear();
            }
            TriggerValues.Clear();
            NotifyChanges();

            ChartTitle = string.Empty;
        }

        #endregion

        #region Private Methods

        private static TraceWrapper[] CreateTraceWrappers(MainViewModel mainViewModel)
        {
            var allChannels = mainViewModel.ChannelManager.Channels;
            var allTraceWrappers = new System.Collections.Generic.List<TraceWrapper>();
            
            foreach (Channel channel in allChannels)
            {
                TraceWrapper traceWrapper = new TraceWrapper(channel);
                allTraceWrappers.Add(traceWrapper);
            }

            return allTraceWrappers.ToArray<TraceWrapper>();
        }

        /// <summary>
        /// Notify all classes changes in main view model
        /// </summary>
        private void NotifyChanges()
        {
            foreach (TraceWrapper traceWrapper in TraceWrappers)
            {
                traceWrapper.NotifyChanges();
            }
            RaisePropertyChanged(() => TriggerValues);
            RaisePropertyChanged(() => DataValuesTraces);
        }


        /// <summary>
        /// Picks the scale that maps the larger-magnitude limit to +100 or -100. For example, min
        /// -20 and max 50 gives a scale of 2, so values fall in -40..100. With min -50 and max 20
        /// the scale is 2 and values fall in -100..40. If both limits are zero, the scale stays at
        /// 1. An empty trace leaves the axis limits untouched.
        /// </summary>
        private void NormaliseData(ObservableCollection<KeyValue1Value2<double, double, double>> inputCollection, double minValue, double maxValue)
        {
            if (inputCollection.Count > 0)
            {
                double scale = 1.0;

                if (minValue >= 0 && maxValue != 0)                        // data range runs from zero to published maximum (only)
                {
                    scale = 100.0 / maxValue;
                }
                else if (maxValue < 0 && minValue != 0)                    //...from published minimum to zero (only)
                {
                    scale = -100.0 / minValue;
                }
                else                                                    //...from some negative number to some positive one (or vice versa)
                {
                    // Equal magnitudes fall through to the minimum branch and are scaled by
                    // -100/min. With min -30 and max 30, the scale is 3.33, so the trace is drawn
                    // upside down.
                    if (System.Math.Abs(minValue) < System.Math.Abs(maxValue) && maxValue != 0)        // maximum is bigger (look up)
                    {
                        scale = 100.0 / maxValue;
                    }
                    else if (minValue != 0)                                    // minimum is bigger(or equal) (look down)
                    {
                        scale = -100.0 / minValue;
                    }
                }

                FillNormalisedValues(inputCollection, scale);

                // The shared axis limits grow to whole numbers covering each trace's scaled
                // extremes. Because the scale can be negative, maxValue*scale may be the lower
                // end, and Ceiling or Floor then only widens the limits.
                if (System.Math.Ceiling(maxValue * scale) > _maxYaxisLimit)
                {
                    _maxYaxisLimit = System.Math.Ceiling(maxValue * scale);
                }
                if (System.Math.Floor(minValue * scale) < _minYaxisLimit)
                {
                    _minYaxisLimit = System.Math.Floor(minValue * scale);
                }
            }
        }

        /// <summary>
        /// Normalises ure real world values from each data set (defined by 'inputCollection') and saves them as percentage in Value2.
        /// This is used for displaying the traces in the same chart axis (Y). It changes the parameter used for scale factor only.
        /// </summary>
        /// <param name="inputCollection">The input collection.</param>
        /// <param name="scaleFactor">The scale factor.</param>
        private static void FillNormalisedValues(ObservableCollection<KeyValue1Value2<double, double, double>> inputCollection, double scaleFactor)
        {
            for (int index = 0; index < inputCollection.Count; index++)
            {
                // Value1 keeps the real-world sample and only Value2 is overwritten, so
                // normalising again from Value1 gives the same result.
                inputCollection[index].Value2 = inputCollection[index].Value1 * scaleFactor;
            }
        }

        #endregion
    }
}
