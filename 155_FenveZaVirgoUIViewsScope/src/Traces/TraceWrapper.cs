namespace FenveZa.Virgo.UI.Views.Scope.Traces
{
    using System.Collections.ObjectModel;
    using Channels;
    using Common;
    using FenveZa.Common.Utils.MVVM.ViewModels;

    /// <summary>
    /// Wraps data necessary to draw a trace into a single object.
    /// </summary>
    public class TraceWrapper : ViewModelBase
    {
        /// <summary>
        /// Starts empty rather than null, so the legend binding shows no text until a title is set.
        /// </summary>
        private string _chartLegendTraceTitle = string.Empty;
        /// <summary>
        /// Starts as an empty collection so TraceHasData can read Count straight away.
        /// </summary>
        private ObservableCollection<KeyValue1Value2<double, double, double>> _dataValues =
         new ObservableCollection<KeyValue1Value2<double, double, double>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="TraceWrapper"/> class. 
        /// </summary>
        /// <param name="channel">Channel that the Trace is associated with</param>
        public TraceWrapper(Channel channel)
        {
            Channel = channel;
        }

        /// <summary>
        /// Gets a reference to the Channel the data belongs to.
        /// </summary>
        public Channel Channel { get; private set; }
        
        /// <summary>
        /// Gets or sets the text for the chart legend.
        /// </summary>
        public string ChartLegendTraceTitle
        {
            get { return _chartLegendTraceTitle; }
            set
            {
                _chartLegendTraceTitle = value;
                RaisePropertyChanged(() => ChartLegendTraceTitle);
            }
        }

        /// <summary>
        /// Gets or sets the data values copied from the Trace.
        /// </summary>
        public ObservableCollection<KeyValue1Value2<double, double, double>> DataValuesTrace
        {
            get { return _dataValues; }
            // Replacing the collection raises only DataValuesTrace. Call NotifyChanges afterwards
            // to refresh TraceHasData and Channel.HasTraceData.
            set
            {
                _dataValues = value;
                RaisePropertyChanged(() => DataValuesTrace);
            }
        }

        /// <summary>
        /// Returns whether the underlying trace has data.
        /// </summary>
        public bool TraceHasData
        {
            get { return DataValuesTrace.Count > 0; }
        }

        /// <summary>
        /// Call this after changing DataValuesTrace in place. Item changes raise only collection
        /// events, so this copies TraceHasData to the channel and refreshes both dependent
        /// bindings.
        /// </summary>
        internal void NotifyChanges()
        {
            Channel.HasTraceData = TraceHasData;
            RaisePropertyChanged(() => DataValuesTrace);
            RaisePropertyChanged(() => TraceHasData);
        }
    }
}
