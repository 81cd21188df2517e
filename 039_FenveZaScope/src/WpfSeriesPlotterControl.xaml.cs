using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using FenveZa.Connection;
using ScottPlot;
using ScottPlot.Interactivity;
using ScottPlot.Plottables;
using ScottPlot.Interactivity.UserActionResponses;
using Color = System.Drawing.Color;
using Timer = System.Timers.Timer;
using ElapsedEventArgs = System.Timers.ElapsedEventArgs;
using ScottPlot.WPF;

namespace FenveZa.Scope
{
    /// <summary>
    /// Interaction logic for WpfSeriesPlotterControl.xaml
    /// </summary>
    public partial class WpfSeriesPlotterControl : UserControl, ISeriesDataConsumer
    {

        private readonly SeriesPlots _seriesPlots;
        private readonly SeriesDataSet _seriesDataSet;

        private Timer _timer;
        private double _startTime;

        private List<SeriesDefinition> _seriesDefinitions = new List<SeriesDefinition>();


        public bool StoppedOnCommsLoss { get; set; }

        /// <summary>
        /// Event handler for the WPF control to request Csv export. 
        /// Only called when the user interacts with the plot control
        /// so carries no actual info. The received scope data has
        /// to be converted into a CSV format by the main app - aside
        /// from this it's really just a wrapper for the code behind.
        /// </summary>
        public event EventHandler RequestCsvDataExport;

        /// <summary>
        /// Event handler for the scope to request a save of the raw
        /// data.
        /// </summary>
        public event EventHandler RequestScopeDataSave;

        /// <summary>
        /// Event stating that the scope is recording. Usually the main app
        /// will use this event as a cue to switch to a scope page in the app if not
        /// already there.
        /// </summary>
        public event EventHandler StartedRecoring;        

        /// <summary>
        /// Event handler for when the user/trigger has stopped the recording.
        /// Passes trigger information and the WpfSeriesPlotterControl stopping.
        /// </summary>
        public event RecordingStoppedHandler StoppedRecording;
        public delegate void RecordingStoppedHandler(object sender, StoppedRecordingEventArgs args);

        /// <summary>
        /// Event handler for when the cursor values are changed (or moved)
        /// </summary>
        public event EventHandler CursorUpdated;

        /// <summary>
        /// Set plot X axis attributes
        /// </summary>
        /// <param name="plot"></param>
        /// <param name="hideAxis"></param>
        /// <param name="axisLabel"></param>
        private void SetPlotXAxisAttributes(WpfPlot plot, bool hideAxis, string axisLabel)
        {
            if (hideAxis)
            {
                plot.Plot.Axes.Bottom.TickLabelStyle.IsVisible = false;
                plot.Plot.Axes.Bottom.MajorTickStyle.Length = 0;
                plot.Plot.Axes.Bottom.MinorTickStyle.Length = 0;
                plot.Plot.XLabel("");
                plot.Plot.Axes.Bottom.MaximumSize = 3;
                plot.Plot.Axes.Top.MaximumSize = 10;
            }
            else
            {
                plot.Plot.Axes.Bottom.TickLabelStyle.IsVisible = true;
                plot.Plot.Axes.Bottom.MajorTickStyle.Length = 5;
                plot.Plot.Axes.Bottom.MinorTickStyle.Length = 0;
                plot.Plot.XLabel(axisLabel);
                plot.Plot.Axes.Bottom.MaximumSize = float.MaxValue;
                plot.Plot.Axes.Top.MaximumSize = 10;
            }

            NumericFixedProportion ticks = new NumericFixedProportion();
            ticks.LabelFormatter = (double x) => PlotManager.TickFormatter(plot.Plot, x);
            plot.Plot.Axes.Bottom.TickGenerator = ticks;
        }

        /// <summary>
        /// Set mouse actions for a plot
        /// </summary>
        /// <param name="plot"></param>
        private void SetMouseActions(WpfPlot plot)
        {
            // pan and zoom using the mouse
            plot.UserInputProcessor.Enable();
            // The default responses are cleared so that only the handlers below are active.
            plot.UserInputProcessor.UserActionResponses.Clear();

            MouseDragPan pan = new MouseDragPan(StandardMouseButtons.Left);
            plot.UserInputProcessor.UserActionResponses.Add(pan);

            DoubleClickBenchmark benchmark = new DoubleClickBenchmark(StandardMouseButtons.Left);
            plot.UserInputProcessor.UserActionResponses.Add(benchmark);

            // Wheel zoom uses Ctrl and Shift as modifier keys. With ZoomAxisUnderMouse it zooms
            // only the axis under the pointer, and LockParallelAxes keeps the parallel axes
            // together.
            MouseWheelZoom mwz = new MouseWheelZoom(StandardKeys.Control, StandardKeys.Shift);
            mwz.ZoomAxisUnderMouse = true;
            mwz.LockParallelAxes = true;
            plot.UserInputProcessor.UserActionResponses.Add(mwz);

            SingleClickAutoscale scab = new SingleClickAutoscale(StandardMouseButtons.Middle);
            plot.UserInputProcessor.UserActionResponses.Add(scab);

            // Right-click opens the context menu and right-drag draws a zoom rectangle; both use
            // the same button and are told apart by the library by click versus drag.
            var ContextClick = new SingleClickContextMenu(StandardMouseButtons.Right);
            plot.UserInputProcessor.UserActionResponses.Add(ContextClick);

            var MouseZoomHandler = new MouseDragZoomRectangle(StandardMouseButtons.Right);
            plot.UserInputProcessor.UserActionResponses.Add(MouseZoomHandler);
        }

        /// <summary>
        /// Layout the scope plots and hide unnecessary x-axes
        /// </summary>
        /// <param name="ResetXAxis"></param>
        private void LayoutPlots(bool ResetXAxis = false)
        {
            // show all ticks and labels for first visble plot only
            int i = 0;
            WpfPlot firstVisiblePlot = null;

            // create and layout plots
            List<Plot> plots = new List<Plot>();

            // Each plot joins a shared layout engine over the plots added so far, so the stacked
            // plots keep aligned data areas: later plots match the first plot's data area.
            foreach (WpfPlot plot in _plots.WpfPlots)
            {
                plots.Add(plot.Plot);
                if (plots.Count > 1) plot.Plot.Layout.LayoutEngine = new ScottPlot.LayoutEngines.MatchedDataRect(plots[0]);

                if (plot.Visibility == Visibility.Visible)
                {
                    // Hidden plots get a zero-height row so that the visible plots share the grid
                    // equally.
                    gridPlots.RowDefinitions[i].Height = new GridLength(1, GridUnitType.Star);
                    // Every visible plot first has its X axis hidden. After the loop only the last
                    // visible one, the bottom of the stack, gets its ticks back, so time labels
                    // appear once.
                    SetPlotXAxisAttributes(plot, true, "");
                    firstVisiblePlot = plot;
                }
                else
                {
                    gridPlots.RowDefinitions[i].Height = new GridLength(0);
                }
                plot.Plot.Axes.Left.IsVisible = false;



                SetMouseActions(plot);

                i++;
            }

            // This must run after visibility and layout are settled, because stacking depends on
            // which plots are visible.
            _seriesPlots.AdjustYAxesForStacking();

            // show all ticks and labels for first visble plot only
            if (firstVisiblePlot != null)
            {
                SetPlotXAxisAttributes(firstVisiblePlot, false, "");
            }

            if (ResetXAxis)
            {
                // The X range runs from 0 to the current window width in ms.
                _plots.SetAxisLimitsX(0, _plots.PlotWidthMs);
            }
        }

        /// <summary>
        /// Create a list of plots to use
        /// </summary>
        private void BuildPlotList()
        {
            _plots.Clear();
            _plots.AddPlot(WpfPlot1);
            _plots.AddPlot(WpfPlot2);
            _plots.AddPlot(WpfPlot3);
            _plots.AddPlot(WpfPlot4);
            foreach (WpfPlot plot in _plots.WpfPlots)
            {
                plot.Plot.FigureBackground.Color = Colors.White;
            }

            // Removing before adding keeps one subscription, because BuildPlotList runs again from
            // SetChannels.
            _plots.CursorUpdated -= _plots_CursorUpdated;
            _plots.CursorUpdated += _plots_CursorUpdated;
        }

        /// <summary>
        /// Start a timer to periodically update (and save) the plots.
        /// The periodic updates are done asynchronously to avoid slowing down
        /// either the scope app or the main app.
        /// </summary>
        private void StartTimer()
        {
            if (_timer == null)
            {
                // A 50 ms interval, so queued data is drained and drawn about 20 times a second.
                _timer = new Timer(50);
            }

            if (!_timer.Enabled)
            {
                // Unsubscribing first keeps exactly one Elapsed subscription even if StartTimer
                // runs more than once.
                _timer.Elapsed -= _timer_Elapsed;
                _timer.Elapsed += _timer_Elapsed;
                _timer.Start();
            }
        }

        /// <summary>
        /// Stop the timer controlling plot updates and stop them being redrawn
        /// </summary>
        private void StopTimer()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Elapsed -= _timer_Elapsed;
            }
        }

        /// <summary>
        /// Take the next set(s) of data values.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Note that the data values may be provided, by the ECMPCommunictionProvider, as a
            // "mixture" of data; e.g a customer channel stream, and a fast sampled parameter.
            // This is why there is "foreach (_seriesDataValueList)" and "foreach (dataValue)"

            if (RecordingEnabled)
            {
                // Drains everything queued since the last pass, then loops again in case more
                // arrived while the batch was handed over; the loop ends only when a pass finds
                // the queue empty.
                for (; ; )
                {
                    // A fresh dictionary per pass, because the batch may be handed to the
                    // dispatcher and run later, so it must not be reused or cleared by the next
                    // pass.
                    var dataSeries = new Dictionary<SeriesDataID, SeriesDataValues>();
                    // ConsumeDataValues adds to this list from the provider's thread while this
                    // timer thread reads it, so every access goes through this lock.
                    lock (_seriesDataValueList)
                    {
                        foreach (var dataValueList in _seriesDataValueList)
                        {
                            foreach (var dataValue in dataValueList)
                            {
                                SeriesDataValues values;

                                // Several incoming lists can carry values for the same DataID, for
                                // example a channel stream and a fast sampled parameter, so they
                                // are merged into one entry per ID and appended in arrival order.
                                if(dataSeries.ContainsKey(dataValue.DataID)) {
                                    values = dataSeries[dataValue.DataID];
                                } else {
                                    values = new SeriesDataValues {
                                        DataID = dataValue.DataID,
                                        TimesMs = new List<double>(),
                                        Values = new List<double>()
                                    };
                                    dataSeries.Add(dataValue.DataID, values);
                                }
                                values.Values.AddRange(dataValue.Values);
                                values.TimesMs.AddRange(dataValue.TimesMs);
                            }
                        }
                        // Clearing inside the same lock means a list is taken exactly once:
                        // nothing added after the merge is lost, and nothing merged is processed
                        // twice.
                        _seriesDataValueList.Clear();
                    }
                    if (dataSeries.Count == 0)
                    {
                        break;
                    }
                    // Recording may have been stopped while the batch was being merged; in that
                    // case the batch is dropped rather than processed.
                    if (RecordingEnabled)
                    {
                        // System.Timers.Timer raises Elapsed on a thread-pool thread, so
                        // processing, which leads to plot updates, is marshalled to the UI thread.
                        if (!Dispatcher.CheckAccess())
                        {
                            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                _seriesDataSet.ProcessSeriesDataValues(dataSeries.Values);
                            }));
                        }
                        else
                        {
                            _seriesDataSet.ProcessSeriesDataValues(dataSeries.Values);
                        }
                    }
                }
            }
            else
            {
                // While not recording, queued values are thrown away so that stale samples do not
                // appear at the start of the next recording.
                lock (_seriesDataValueList)
                {
                    _seriesDataValueList.Clear();
                }
            }
        }

        private readonly List<IEnumerable<SeriesDataValues>> _seriesDataValueList = new List<IEnumerable<SeriesDataValues>>();

        private readonly PlotManager _plots = new PlotManager();

        private int _firmwareVersionMenu = -1;
        private int _firmwareVersionParameter = -1;

        /// <summary>
        /// Control constructor
        /// </summary>
        public WpfSeriesPlotterControl()
        {
            InitializeComponent();

            // The data set is created with a capacity of 10000. Its Tick event drives InternalTick
            // only while EnableUi is set.
            _seriesDataSet = new SeriesDataSet(10000);
            _seriesDataSet.Tick += _seriesDataSet_Tick;
            _seriesDataSet.WaitingForStartTrigger += _seriesDataSet_WaitingForStartTrigger;
            _seriesDataSet.StartConditionMet += _seriesDataSet_StartConditionMet;
            _seriesDataSet.StopConditionMet += _seriesDataSet_StopConditionMet;

            _seriesPlots = new SeriesPlots(_plots);

            _plots.SeriesPlots = _seriesPlots;

            BuildPlotList();
            LayoutPlots(true);
            _plots.SetYAxisLeftMargin();
            _plots.Refresh();

            // The drain timer runs for the whole life of the control. ConsumeDataValues and the
            // timer both check RecordingEnabled, so nothing is queued or processed while stopped.
            StartTimer();

            _plots.RequestCSVExport -= RequestCsvExport;
            _plots.RequestCSVExport += RequestCsvExport;
            _plots.RequestSaveData -= RequestSaveData;
            _plots.RequestSaveData += RequestSaveData;

            _plots.PlotSlider = sliderPlots;
        }

        /// <summary>
        /// Request for an export of the data
        /// </summary>
        /// <param name="obj"></param>
        private void RequestCsvExport(IPlotControl obj)
        {
            // A host that does not subscribe to RequestCsvDataExport is simply not notified.
            RequestCsvDataExport?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Request for a save of the scope data has been made
        /// </summary>
        /// <param name="obj"></param>
        private void RequestSaveData(IPlotControl obj)
        {
            // A host that does not subscribe to RequestScopeDataSave is simply not notified.
            RequestScopeDataSave?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// If recording is in progress, indicate we are waiting for the start trigger
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _seriesDataSet_WaitingForStartTrigger(object sender, EventArgs e)
        {
            if (RecordingEnabled)
            {
                _plots.ShowAnnotation(FenveZa.Scope.Properties.Resources.WaitingForTrigger);
            }
        }

        /// <summary>
        /// Indicates whether a recording is in progress
        /// </summary>
        public bool RecordingEnabled
        {
            get
            {
                return _plots.Recording;
            }

            set
            {
                _plots.Recording = value;


            }
        }

        /// <summary>
        /// The user, or the stopping condition (symon, recording time etc) has stopped the recording.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _seriesDataSet_StopConditionMet(object sender, SeriesDataSet.TimerEventArgs e)
        {
            // With auto rearm the recording keeps running: UI updates are paused until the next
            // start condition sets EnableUi again.
            if (!_seriesDataSet.AutoRearmTriggers)
            {
                StopRecording(StopRecordingReason.STOP_TRIGGER);
            }
            else
            {
                EnableUi = false;

            }

            if (StopTrigger != null && StopTrigger.Defined)
            {
                _plots.ShowStopTriggerMarker(e.Time);
            }
        }

        /// <summary>
        /// The start condition has been met.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _seriesDataSet_StartConditionMet(object sender, SeriesDataSet.TimerEventArgs e)
        {
            if (RecordingEnabled)
            {
                _plots.RemoveAnnotation();
                // When a trigger fired, the window start is moved back by a tenth of the plot
                // width so the trace shows some pre-trigger history. For example, with a 2000 ms
                // width and a trigger at 5000 ms, the window starts at 4800 ms.
                _startTime = e.Time;
                if (e.TriggerHit)
                {
                    _startTime -= (_plots.PlotWidthMs / 10);
                }

                if (StartTrigger != null && StartTrigger.Defined)
                {
                    _plots.ShowStartTriggerMarker(e.Time);
                }

                EnableUi = true;
            }
        }

        /// <summary>
        /// Internal force update/redraw of the plot
        /// </summary>
        /// <param name="forceRefresh"></param>
        private void InternalTick(bool forceRefresh = false)
        {
            double _time = _seriesDataSet.CurrentTime;
            double _widthMs = _plots.PlotWidthMs;
            // The window stays fixed at _startTime until the data passes its right edge, then it
            // scrolls so the newest sample is at the right. For example, with start 0, width 1000
            // and time 1500, the window shows 500 to 1500.
            if (_time > (_startTime + _widthMs))
            {
                _seriesPlots.Tick(_time - _widthMs, _widthMs, forceRefresh);
            }
            else
            {
                _seriesPlots.Tick(_startTime, _widthMs, forceRefresh);
            }
            _plots.Refresh();
        }


        /// <summary>
        /// Update and store all recorded scope data and update the plots.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _seriesDataSet_Tick(object sender, SeriesDataSet.TimerEventArgs e)
        {
            if (EnableUi)
            {
                InternalTick();
            }
        }


        /// <summary>
		/// Use the inbuilt drive provider or one provided by the caller
		/// </summary>
        public ISeriesDataProvider DataProvider { get; set; }


        /// <summary>
        /// Create a default data provider if one is needed
        /// </summary>
        /// <returns>Default data provider</returns>
        private ISeriesDataProvider GetDataProvider()
        {
            if (DataProvider == null)
            {
                // If the host has not supplied a provider, one is created lazily and then kept in
                // DataProvider.
                DataProvider = new ECMPCommunicationsProvider();
            }

            return DataProvider;
        }

        public int SeriesLength
        {
            get
            {
                return _seriesDataSet.SeriesLength;
            }
            set
            {
                _seriesDataSet.SeriesLength = value;
            }
        }
        public void SetFirmwareParameter(int firmwareVersionMenu, int firmwareVersionParameter)
        {
            _firmwareVersionMenu = firmwareVersionMenu;
            _firmwareVersionParameter = firmwareVersionParameter;
        }

        public int NumberOfSeries
        {
            get
            {
                return _seriesPlots.NumberOfSeries;
            }
        }
        public void SetSeriesTitle(SeriesDataID seriesDataId, string title)
        {
            _seriesPlots.SetSeriesTitle(seriesDataId, title);
        }
        public string GetSeriesTitle(SeriesDataID seriesDataId)
        {
            return _seriesPlots.GetSeriesTitle(seriesDataId);
        }
        public Color GetSeriesColour(SeriesDataID seriesDataId)
        {
            return ScottPlot.Color.ToColor(_seriesPlots.GetSeriesColour(seriesDataId));
        }

        public void SetSeriesColour(SeriesDataID seriesDataId, Color colour)
        {
            _seriesPlots.SetSeriesColour(seriesDataId, ScottPlot.Color.FromColor(colour));
            _plots.Refresh();
        }

        public void SetAutoScale(SeriesDataID seriesDataID, bool autoScale)
        {
            _seriesPlots.SetAutoScale(seriesDataID, autoScale);
            if (autoScale)
            {
                _seriesPlots.RefreshYAxes(true);
            }

        }

        public void SetStyle(ScopeStyle scopeStyle)
        {
            _plots.SetScopeStyle(scopeStyle);
        }

        public bool GetAutoScale(SeriesDataID seriesDataID)
        {
            return _seriesPlots.GetAutoScale(seriesDataID);
        }
        public void SetYAxisScale(SeriesDataID seriesDataID, double min, double max)
        {
            _seriesPlots.SetYAxisScale(seriesDataID, min, max);
            _plots.Refresh();
        }
        public void GetYAxisScale(SeriesDataID seriesDataID, out double min, out double max)
        {
            _seriesPlots.GetYAxisScale(seriesDataID, out min, out max);
        }
        public void SetLineWidth(SeriesDataID seriesDataID, float width)
        {
            _seriesPlots.SetLineWidth(seriesDataID, width);
            _plots.Refresh();
        }
        public float GetLineWidth(SeriesDataID seriesDataID)
        {
            return _seriesPlots.GetLineWidth(seriesDataID);
        }

        public ScopeStyle GetStyle()
        {
            return _plots.GetScopeStyle();
        }

        bool _cursorsShown = false;

        /// <summary>
        /// Handle when one or more cursor positions are changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _plots_CursorUpdated(object sender, EventArgs e)
        {
            if (CursorUpdated != null)
            {
                CursorUpdated(this, new EventArgs());
            }
        }

        public bool Cursors
        {
            get
            {
                return _cursorsShown;
            }
            set
            {
                if (value != _cursorsShown)
                {
                    if (value)
                    {
                        // Cursors can be turned on only while not recording; a request during
                        // recording is ignored and the state stays off.
                        if (!RecordingEnabled)
                        {
                            _cursorsShown = true;
                            _plots.AddCursors();

                            _plots.Refresh();
                            RefreshCursors();
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {

                        _cursorsShown = false;
                        _plots.RemoveCursors();
                        _plots.Refresh();
                        RefreshCursors();
                    }
                }
            }
        }
        /// <summary>
        /// Get cursor data values
        /// </summary>
        /// <param name="cursorDataValues">Cursor values to return</param>
        public void GetCursorDataValues(out CursorDataValues cursorDataValues)
        {
            if (Cursors)
            {
                cursorDataValues = _seriesPlots.GetCursorDataValues();
            }
            else
            {
                cursorDataValues = null;
            }
        }

        /// <summary>
        /// Cursor 0 colour - the other cursor will show the complementary colour
        /// </summary>
        public System.Drawing.Color Cursor0Colour
        {
            get
            {
                return ScottPlot.Color.ToColor(_plots.Cursor0Colour);
            }
            set
            {
                _plots.Cursor0Colour = ScottPlot.Color.FromColor(value);
            }
        }

        /// <summary>
        /// Time in seconds of the whole plot window
        /// </summary>
        public double PlotWidthSecs
        {
            get
            {
                // PlotWidthMs holds the window width in ms, so 0.5 s is stored as 500.0.
                return _plots.PlotWidthMs / 1000.0;
            }
            set
            {
                // Widths below about 1 ms are ignored. Changing the width also removes the
                // cursors, because their positions were set for the old window.
                if (value >= 0.00099)
                {
                    _plots.PlotWidthMs = value * 1000.0;
                    Cursors = false;
                    _plots.Refresh();
                }
            }
        }


        /// <summary>
        /// Get/set start trigger
        /// </summary>
        public StartTrigger StartTrigger
        {
            get
            {
                return _seriesDataSet.StartTrigger;
            }
            set
            {
                _seriesDataSet.StartTrigger = value;
            }
        }

        /// <summary>
        /// Get/set stop trigger
        /// </summary>
        public StopTrigger StopTrigger
        {
            get
            {
                return _seriesDataSet.StopTrigger;
            }
            set
            {
                _seriesDataSet.StopTrigger = value;
            }

        }

        /// <summary>
        /// Get/set auto rearm trigger behaviour.
        /// </summary>
        public bool AutoRearmTriggers
        {
            get
            {
                return _seriesDataSet.AutoRearmTriggers;
            }
            set
            {
                _seriesDataSet.AutoRearmTriggers = value;
            }
        }

        /// <summary>
        /// Allow UI to update; only allow updates when capturing
        /// </summary>
		private bool EnableUi
		{
			get;
			set;
		}

        public bool AddSeries(SeriesDefinition seriesDefinition, bool isVisible = true)
        {
            // The plot stack grows so that this series' zero-based view index is shown; for
            // example, ViewIndex 2 needs three visible plots. The stack is grown before the series
            // is added.
            if (isVisible && _plots.NumberOfVisiblePlots < (seriesDefinition.ViewIndex + 1))
            {
                StackViews(seriesDefinition.ViewIndex + 1, false);
            }

            _seriesDataSet.AddSeries(seriesDefinition);

            var result = _seriesPlots.AddSeries(_seriesDataSet, seriesDefinition.DataId, 
                seriesDefinition.Title, seriesDefinition.ViewIndex, isVisible);

            // While the UI is paused, for example during SetChannels, the redraw is left to the
            // caller.
            if (EnableUi)
            {
                _plots.Refresh();
            }

            return result;
        }
        public void SetSeriesOffset(SeriesDataID seriesDataId, double offset)
        {
            _seriesDataSet.SetSeriesYOffset(seriesDataId, offset);
            _plots.Refresh();
        }
        public double GetSeriesOffset(SeriesDataID seriesDataId)
        {
            return _seriesDataSet.GetSeriesYOffset(seriesDataId);
        }
        public void SetSeriesScalingFactor(SeriesDataID seriesDataId, decimal scalingFactor)
        {
            _seriesDataSet.SetSeriesScalingFactor(seriesDataId, scalingFactor);
            _plots.Refresh();
        }

        public decimal GetSeriesScalingFactor(SeriesDataID seriesDataId)
        {
            return _seriesDataSet.GetSeriesScalingFactor(seriesDataId);
        }

        public void ShowSeries(SeriesDataID seriesDataId, bool show)
        {
            _seriesPlots.ShowSeries(seriesDataId, show);
            _seriesPlots.RefreshYAxes(true);
            OnlyShowOccupiedViews();
            _plots.Refresh();
        }

        public void ConsumeDataValues(IEnumerable<SeriesDataValues> dataValues)
        {
            if (RecordingEnabled)
            {
                lock (_seriesDataValueList)
                {
                    _seriesDataValueList.Add(dataValues);
                }
            }
        }

        public void IndicateError(StopRecordingReason error)
        {
            // The comms-loss flag is set only on the path that crosses threads; a call already on
            // the UI thread stops the recording without setting StoppedOnCommsLoss.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    if (error == StopRecordingReason.FAILED_COMMS_ERROR)
                    {
                        StoppedOnCommsLoss = true;
                    }

                    StopRecording(error);
                }));
            }
            else
            {
                StopRecording(error);
            }
        }


        /// <summary>
        /// Update any graphical feedback showing cursor positions and invoke
        /// a handler to allow the caller to get information on them
        /// </summary>
        private void RefreshCursors()
        {
            if (CursorUpdated != null)
            {
                CursorUpdated(this, new EventArgs());
            }
        }


        /// <summary>
        /// Set the channels (series) to use
        /// </summary>
        /// <param name="seriesDefinitions">List of series descriptions</param>
        public void SetChannels(List<SeriesDefinition> seriesDefinitions)
        {
            _seriesDefinitions = seriesDefinitions;

            // The UI is paused, and every series, trigger marker and plot is cleared, before the
            // plots are rebuilt and laid out again. Offset and scaling are applied after
            // AddSeries, because the series must exist first.
            EnableUi = false;
            _seriesPlots.Clear();
            _seriesDataSet.Clear();
            _plots.ClearTriggerMarkers();
            _plots.Clear();

            BuildPlotList();
            LayoutPlots(true);

            foreach (var seriesDefinition in seriesDefinitions)
            {
                // Definitions without a DataId are skipped here and are also left out of
                // DataIDsToMonitor.
                if (seriesDefinition.DataId != null)
                {
                    AddSeries(seriesDefinition, seriesDefinition.Enabled);
                    SetSeriesOffset(seriesDefinition.DataId, seriesDefinition.Offset);
                    SetSeriesScalingFactor(seriesDefinition.DataId, seriesDefinition.ScalingFactor);
                }
            }
            _plots.SetYAxisLeftMargin();
            OnlyShowOccupiedViews();

            ShowPanningSlider();

            _plots.Refresh();

            if (Cursors)
            {
                RefreshCursors();
            }


        }

        /// <summary>
        /// Get the set of data ids the scope wants to monitor.
        /// </summary>
        /// <returns>Set of DataIDs corresponding to parameter values to monitor</returns>
        private List<SeriesDataID> DataIDsToMonitor()
        {
            var dataIDsList = new List<SeriesDataID>();

            foreach (SeriesDefinition seriesDefinition in _seriesDefinitions)
            {
                if (seriesDefinition.DataId != null)
                {
                    // One series can need several underlying IDs. Duplicates across series are
                    // requested only once.
                    foreach (SeriesDataID id in seriesDefinition.DataId.GetSeriesValuesForData())
                    {
                        if (!dataIDsList.Contains(id))
                        {
                            dataIDsList.Add(id);
                        }
                    }
                }
            }
            return dataIDsList;
        }
        /// <summary>
        /// Start the control capturing data from the drive.
        /// </summary>
        /// <param name="sampleRate250UsPeriods">Data sampling interval</param>
        /// <param name="connectionSettings">Current connection settings</param>
        public void StartRecording(int sampleRate250UsPeriods, ConnectionSettings connectionSettings)
        {
            // Reset comes first so that nothing left from the previous capture is drawn.
            // _startTime is zeroed so the window starts at 0 until the start condition sets it.
            _seriesDataSet.Reset();
            Cursors = false;
            _plots.ClearTriggerMarkers();

            RecordingEnabled = true;
            StoppedOnCommsLoss = false;
            _startTime = 0;

            _plots.Refresh();

            // Hide the panning slider, it mucks up the plots when recording is underway
            sliderPlots.Visibility = Visibility.Hidden;

            GetDataProvider().StartProvidingValuesFor(new CommsSeriesAddress(connectionSettings.Address), connectionSettings, this, sampleRate250UsPeriods, DataIDsToMonitor(), _firmwareVersionMenu, _firmwareVersionParameter);
            // A host that does not subscribe to StartedRecoring is simply not notified.
            StartedRecoring?.Invoke(this, EventArgs.Empty);
        }

        private void sliderPlots_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The Tag records whether the slider was set up with real limits. If it was not,
            // limits are rebuilt from the data before panning.
            if (!_plots.DisableSlider)
            {
                bool displayingPanningSlider = false;
                double sliderValue = sliderPlots.Value;

                if (sliderPlots.Tag is bool)
                {
                    bool value = (bool)sliderPlots.Tag;
                    displayingPanningSlider = !value;
                }

                if (displayingPanningSlider)
                {
                    ShowPanningSlider();
                }

                if (sliderValue >= sliderPlots.Minimum && sliderValue <= sliderPlots.Maximum)
                {
                    bool anythingChanged = false;
                    foreach (WpfPlot plot in _plots.WpfPlots)
                    {
                        if (plot.Visibility == Visibility.Visible)
                        {
                            var originalXAxisLimits = plot.Plot.Axes.Bottom.Range;
                            // Each visible plot is panned by the difference between the slider
                            // value and its current left edge, so the slider value becomes the new
                            // left edge.
                            var offset = new CoordinateOffset(sliderValue - originalXAxisLimits.Min, 0);
                            plot.Plot.Axes.Pan(offset);

                            anythingChanged = true;
                        }
                    }

                    if (anythingChanged)
                    {
                        _plots.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Get attributes for the slider used for panning the scope after capture
        /// </summary>
        /// <param name="min">Return min X-value</param>
        /// <param name="max">Return max X-value</param>
        private void GetPanningSliderAttributes(out double min, out double max, out double offset)
        {
            min = 0;
            max = 0;
            offset = 0;

            foreach (WpfPlot plot in _plots.WpfPlots)
            {
                if (plot.Visibility == Visibility.Visible)
                {
                    // The limits come from the first visible SignalXY in each visible plot. Later
                    // plots overwrite earlier ones, so the last visible plot with a visible trace
                    // wins. If none is found, all three values stay 0.
                    var plottables = plot.Plot.GetPlottables<SignalXY>();
                    if (plottables != null)
                    {
                        foreach (var plottable in plottables)
                        {
                            if (plottable.IsVisible)
                            {
                                var limits = plottable.GetAxisLimits();
                                min = limits.Left;
                                max = limits.Right;

                                var xRange = plot.Plot.Axes.Bottom.Range;
                                offset = xRange.Min;

                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sort out the panning slider, showing it when not recording to allow
        /// the user to scroll the plots left and right by dragging the thumb.
        /// Sets the slider's value and left/right limits.
        /// </summary>
        private void ShowPanningSlider()
        {
            double min, max, offset;
            GetPanningSliderAttributes(out min, out max, out offset);
            // The handler is detached while Minimum, Maximum and Value are set, because setting
            // them raises ValueChanged and would pan the plots.
            sliderPlots.ValueChanged -= sliderPlots_ValueChanged;

            // The slider is shown only for a non-empty range that contains the current left edge.
            // Otherwise it gets placeholder limits 0 to 10 and a false Tag, but its visibility is
            // left as it was.
            if ((max != 0 || min != 0) && (max > min) && ((offset >= min) && (offset <= max)))
            {
                sliderPlots.Minimum = min;
                sliderPlots.Maximum = max;
                sliderPlots.Value = offset;
                sliderPlots.Visibility = Visibility.Visible;
                sliderPlots.Tag = true;
            }
            else
            {
                sliderPlots.Minimum = 0;
                sliderPlots.Maximum = 10;
                sliderPlots.Value = 0;
                sliderPlots.Tag = false;
            }

            sliderPlots.ValueChanged += sliderPlots_ValueChanged;
        }

        /// <summary>
        /// Stop the scope recording
        /// </summary>
        /// <param name="reason">Reason for stopping the recording</param>
        public void StopRecording(StopRecordingReason reason = StopRecordingReason.USER_INITIATED)
        {
            // Recording is switched off first so the drain timer and ConsumeDataValues stop
            // accepting data before the provider is told to stop.
            RecordingEnabled = false;

            ShowPanningSlider();

            EnableUi = false;
            _plots.RemoveAnnotation();
            GetDataProvider().StopProvidingValues();
            _plots.Refresh();

            if (StoppedRecording != null)
            {
                var stoppedrecordingEventArgs = new StoppedRecordingEventArgs { Reason = reason };
                // StopRecording can be reached from a non-UI thread through trigger events, so the
                // event is posted to the dispatcher in that case.
                if (!Dispatcher.CheckAccess())
                {
                    Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        StoppedRecording(this, stoppedrecordingEventArgs);
                    }));
                }
                else
                {
                    StoppedRecording(this, stoppedrecordingEventArgs);
                }
            }
            _seriesDataSet.StopTimer();
        }

        /// <summary>
        /// Set the number of plot areas that we want to show.
        /// </summary>
        /// <param name="numberOfViews">Number to show</param>
        /// <param name="spreadChannels">True to stack all the channels equally - otherwise
        /// channels will be cumulatively stacked which is more useful for checking timings</param>
        public void StackViews(int numberOfViews, bool spreadChannels)
        {
            if (numberOfViews != _plots.NumberOfVisiblePlots)
            {
                if (numberOfViews < 1)
                {
                    // At least one view is always shown, whatever the request.
                    numberOfViews = 1;
                }
                if (numberOfViews > 0 && numberOfViews != NumberOfViews)
                {
                    _plots.MakePlotsVisible(numberOfViews);
                    LayoutPlots(false);
                }

                if (spreadChannels)
                {

                    SpreadChannelsAcrossViews();
                }
                else
                {
                    _seriesPlots.EnsureSeriesInVisibleViews();
                }

                _seriesPlots.RefreshYAxes(true);
                _plots.Refresh();
            }
        }

        /// <summary>
        /// Attempt to space the series evenly across all the visible plots
        /// </summary>
        private void SpreadChannelsAcrossViews()
        {

            if (NumberOfChannels > 1)
            {
                _seriesPlots.SpreadSeriesAcrossVisibleViews();
            }
        }

        /// <summary>
        /// Only make the plots visible if they are necessary
        /// </summary>
        private void OnlyShowOccupiedViews()
        {
            int maxNessecaryViews = _plots.HighestOccupiedViewIndex;
            int currentNumberOfViews = _plots.NumberOfVisiblePlots;

            // The visible plot count is set to the highest occupied view index plus one, so
            // trailing empty plots are hidden.
            if (maxNessecaryViews + 1 != currentNumberOfViews)
            {
                _plots.MakePlotsVisible(maxNessecaryViews + 1);
                LayoutPlots(false);
            }
            _plots.Refresh();
        }

        /// <summary>
        /// Move a series to a particular zero-based view index
        /// </summary>
        /// <param name="seriesDataId">Series ID of series to move</param>
        /// <param name="viewIndex">Zero based view index</param>
        public void MoveSeriesToViewIndex(SeriesDataID seriesDataId, int viewIndex)
        {
            if (seriesDataId != null)
            {
                _seriesPlots.MoveSeriesToViewIndex(seriesDataId, viewIndex);
                _seriesPlots.RefreshYAxes(true);
            }
        }
        /// <summary>
        /// Move a series to a particular zero-based view index
        /// </summary>
        /// <param name="seriesDataId">Series ID of series to move</param>
        /// <param name="viewIndex">Zero based view index</param>
        public void MoveSeriesToViewIndexAndRemoveTrailingViews(SeriesDataID seriesDataId, int viewIndex)
        {
            // Out-of-range indexes are ignored. The index must be from 0 to the number of possible
            // plots minus one.
            if (viewIndex >= 0 && viewIndex < MaxNumberOfViews)
            {
                if ((viewIndex + 1) > NumberOfViews)
                {
                    StackViews(viewIndex + 1, false);
                }
                MoveSeriesToViewIndex(seriesDataId, viewIndex);
                OnlyShowOccupiedViews();
            }
        }

        /// <summary>
        /// Get the view index of a particular series
        /// </summary>
        /// <param name="seriesDataId">SeriesDataID ID of series</param>
        /// <returns>Zero based view index</returns>
        public int GetViewIndexForSeries(SeriesDataID seriesDataId)
        {
            return _seriesPlots.GetViewIndexForSeries(seriesDataId);
        }

        /// <summary>
        /// Number of views shown or to be shown
        /// </summary>
        public int NumberOfViews
        {
            get
            {
                return _plots.NumberOfVisiblePlots;
            }
        }
        /// <summary>
        /// Number of channels (series) loaded into the scope
        /// </summary>
        public int NumberOfChannels
        {
            get
            {
                return _seriesPlots.NumberOfSeries;
            }   
        }

        /// <summary>
        /// Number of visible channels
        /// </summary>
        public int NumberOfVisibleChannels
        {
            get
            {
                return _seriesPlots.NumberOfVisibleSeries;
            }   
        }

        /// <summary>
        /// The maximum number of views the user can set
        /// </summary>
        public int MaxNumberOfViews
        {
            get
            {
                return _plots.NumberOfPossiblePlots;
            }
        }

        /// <summary>
        /// Reset the Y-axis scaling (used during capture)
        /// </summary>
        public void ResetYAxisScaling()
        {
            if (RecordingEnabled)
            {
                _seriesDataSet.ResetYAxisScaling();
            }
        }

        /// <summary>
        /// Show or hide the plot labels (plot, y-axis and x-axis labels).
        /// </summary>
        public bool ShowLabels
        {
            get
            {
                return _plots.ShowLabels;
            }
            set
            {
                _plots.ShowLabels = value;
                _seriesPlots.ShowLabels = value; // so the plot titles are updated
                _plots.Refresh();
            }
        }

        /// <summary>
        /// Set whether to fill the plot
        /// </summary>
        /// <param name="seriesDataID"></param>
        /// <param name="fillPlot"></param>
        public void SetSeriesFill(SeriesDataID seriesDataID, bool fillPlot)
        {
            _seriesPlots.SetSeriesFill(seriesDataID, fillPlot);
            _plots.Refresh();
        }

        /// <summary>
        /// Indicate whether the series is filled
        /// </summary>
        /// <param name="seriesDataID"></param>
        /// <returns></returns>
        public bool GetFillPlot(SeriesDataID seriesDataID)
        {
            return _seriesPlots.GetSeriesFill(seriesDataID);
        }

        /// <summary>
        /// Refresh the contents of the plot
        /// </summary>
        public void RefreshPlot()
        {
            _plots.Refresh();
        }

        /// <summary>
        /// Get the trigger marker times
        /// </summary>
        /// <param name="startTriggerTimes">Returns a list of start trigger times if the start trigger is defined</param>
        /// <param name="stopTriggerTimes">Returns a list of stop trigger times if the stop trigger is defined</param>
        public void GetTriggerMarkerTimes(out List<double> startTriggerTimes, out List<double> stopTriggerTimes)
        {
            _plots.GetTriggerMarkerTimes(out startTriggerTimes, out stopTriggerTimes);
        }

        /// <summary>
        /// Place markers for start/stop triggers.
        /// Accepts a list of start times for the start triggers and a list of stop times for the stop triggers.
        /// </summary>
        /// <param name="startTriggerTimes">Start trigger times</param>
        /// <param name="stopTriggerTimes">Stop trigger times</param>
        public void SetTriggerMarkerTimes(List<double> startTriggerTimes, List<double> stopTriggerTimes)
        {
            _plots.SetTriggerMarkerTimes(startTriggerTimes, stopTriggerTimes);
        }

        /// <summary>
        /// Get the scope trace data - this is to enable saving of the data externally.
        /// </summary>
        public ScopeTraceData GetScopeTraceData(SeriesDataID dataId)
        {
            var series = _seriesDataSet.GetSeries(dataId);
            if (series != null)
            {
                return series.ScopeTraceData;
            }
            return null;
        }

        /// <summary>
        /// Set the scope trace data culled from an external saved file.
        /// This also updates the plots so data is visible.
        /// </summary>
        /// <param name="dataId">Data ID of series to hold</param>
        /// <param name="traceData">Data and timing info for a series</param>
        public void SetScopeTraceData(SeriesDataID dataId, ScopeTraceData traceData)
        {
            _seriesDataSet.SetScopeTraceData(dataId, traceData);
            // A forced tick redraws the loaded trace, even with the UI paused, before the slider
            // is set up from its limits.
            InternalTick(true);
            if (!RecordingEnabled)
            {
                ShowPanningSlider();
                RefreshPlot();
            }
        }

        /// <summary>
        /// Used only when loading old .scope files, where the users slider position was not saved.
        /// Move the scope to the start of the plot data and sync the slider.
        /// </summary>
        public void SyncSliderAtLeft()
        {
            Plot p = _plots.PlotAtIndex(0);
            if (p != null)
            {
                _plots.SyncSliderAtLeft(p);
            }
        }

    }
}
