/*
 * Keeps a scope definition and the series plotter in step. Setting the definition pushes its
 * channels, plot settings, triggers and any saved traces and trigger marks into the plotter. After
 * a recording stops, the traces and marks are read back into the definition. Recording state is
 * never cached: IsRecording and IsStopped read the plotter each time, and the plotter's start and
 * stop events flip the definition's DataRecording flag. Applying a new definition, reading traces
 * back, defaulting and saving are all refused while recording.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using FenveZa.Connection;
using FenveZa.Scope;
using FenveZa.Setup.Controls.Scope.Tabs;

namespace FenveZa.Setup.Controls.Scope
{
    /// <summary>
    /// The scope window: records the channels of a scope definition through the scope engine's plotter and shows
    /// the tabs that edit the definition.
    /// </summary>
    public partial class ScopeControl
    {
        /// <summary>
        /// The definition reaches the plotter only through this change callback, so assigning the
        /// same instance again does nothing.
        /// </summary>
        public static readonly DependencyProperty ScopeDefinitionProperty =
            DependencyProperty.Register(nameof(ScopeDefinition), typeof(ScopeDefinition), typeof(ScopeControl),
                new PropertyMetadata(null, (d, e) => ((ScopeControl)d).OnScopeDefinitionChanged()));

        public static readonly DependencyProperty ChannelDeviceProperty =
            DependencyProperty.Register(nameof(ChannelDevice), typeof(ChannelDevice), typeof(ScopeControl));

        /// <summary>
        /// The callback gets both collections so the old tabs can be detached before the new ones
        /// are attached.
        /// </summary>
        public static readonly DependencyProperty TabsProperty =
            DependencyProperty.Register(nameof(Tabs), typeof(ScopeTabCollection), typeof(ScopeControl),
                new PropertyMetadata(null, (d, e) => ((ScopeControl)d).OnTabsChanged((ScopeTabCollection)e.OldValue, (ScopeTabCollection)e.NewValue)));

        public ScopeDefinition ScopeDefinition
        {
            get => (ScopeDefinition)GetValue(ScopeDefinitionProperty);
            set => SetValue(ScopeDefinitionProperty, value);
        }

        public ChannelDevice ChannelDevice
        {
            get => (ChannelDevice)GetValue(ChannelDeviceProperty);
            set => SetValue(ChannelDeviceProperty, value);
        }

        public ScopeTabCollection Tabs
        {
            get => (ScopeTabCollection)GetValue(TabsProperty);
            set => SetValue(TabsProperty, value);
        }

        /// <summary>
        /// Gets or sets the owner that saves the definition and exports the traces.
        /// </summary>
        public ISaveScopeDefinition ScopeManager { get; set; }

        /// <summary>
        /// Gets or sets the owner that puts a default definition in place.
        /// </summary>
        public IDefaultScopeDefinition ScopeDefinitionDefaulter { get; set; }

        public bool IsRecording => SeriesPlotterControl.RecordingEnabled;

        public bool IsStopped => !IsRecording;

        public ScopeControl()
        {
            InitializeComponent();
            // These subscriptions last for the control's lifetime. The handlers read
            // ScopeDefinition when they run, so they act on whichever definition is set at that
            // moment.
            SeriesPlotterControl.StartedRecoring += OnStartedRecording;
            SeriesPlotterControl.StoppedRecording += OnStoppedRecording;
            // A save request goes through RequestSaveAs and is ignored while recording. The CSV
            // export goes straight to ScopeManager with no recording check. With no ScopeManager,
            // both do nothing.
            SeriesPlotterControl.RequestScopeDataSave += (s, e) => RequestSaveAs();
            SeriesPlotterControl.RequestCsvDataExport += (s, e) => ScopeManager?.SaveAsCSV();
        }

        /// <summary>
        /// Takes the recorded traces and trigger marks from the plotter into the definition and returns it.
        /// </summary>
        public ScopeDefinition GetScopeDefinition()
        {
            var definition = ScopeDefinition;
            // While recording, the definition is returned untouched, and a null definition is
            // returned as is.
            if (definition != null && IsStopped)
            {
                foreach (var channel in definition.Channels)
                {
                    var dataId = channel.SeriesDefinitionFromChannel()?.DataId;
                    var traceData = dataId != null ? SeriesPlotterControl.GetScopeTraceData(dataId) : null;
                    // A channel with no series definition, or one for which the plotter returns no
                    // trace, keeps the trace data it already had.
                    if (traceData != null)
                    {
                        channel.TraceData = traceData;
                    }
                }
                SeriesPlotterControl.GetTriggerMarkerTimes(out var startTriggerTimes, out var stopTriggerTimes);
                // Missing marker lists become empty lists, so after this the definition never
                // holds null trigger times.
                definition.StartTriggerTimes = startTriggerTimes ?? new List<double>();
                definition.StopTriggerTimes = stopTriggerTimes ?? new List<double>();
            }
            return definition;
        }

        /// <summary>
        /// Records the enabled channels of the definition at its recorder rate over the drive's connection.
        /// </summary>
        public void StartRecording()
        {
            var definition = ScopeDefinition;
            // A null anywhere on the path from definition to connection settings makes the call
            // return without recording. A start while already recording is also ignored.
            var connectionSettings = definition?.ParentToolInfo?.WorkspaceDrive?.ConnectionSettings;
            if (definition == null || connectionSettings == null || IsRecording)
            {
                return;
            }
            // The rate is set first so that RecorderRateInMultiplesOf250us, read below, is the
            // recommended one. The definition is then re-applied so the plotter has the current
            // channels and triggers before it starts.
            definition.SetRecommendedRecordingRate();
            ApplyDefinition(definition);
            SeriesPlotterControl.StartRecording(definition.RecorderRateInMultiplesOf250us, connectionSettings);
        }

        public void StopRecording(StopRecordingReason reason)
        {
            if (IsRecording)
            {
                SeriesPlotterControl.StopRecording(reason);
            }
        }

        /// <summary>
        /// Lays the plots out as arranged in the plot series window: the number of plots, and each channel on its
        /// view.
        /// </summary>
        public void HandleSeriesAllocationsUpdate(int numberOfPlots, IList<ChannelViewModel> series)
        {
            // Views are stacked before any series is moved, so each ViewIndex refers to a view
            // that exists. Channels without a series definition are not moved, and the plot is
            // redrawn once at the end.
            SeriesPlotterControl.StackViews(numberOfPlots, false);
            foreach (var channel in series)
            {
                var dataId = channel.SeriesDefinitionFromChannel()?.DataId;
                if (dataId != null)
                {
                    SeriesPlotterControl.MoveSeriesToViewIndex(dataId, channel.ViewIndex);
                }
            }
            SeriesPlotterControl.RefreshPlot();
        }

        /// <summary>
        /// Puts the default definition for the device in place of the current one (not while recording).
        /// </summary>
        public void DefaultDefinition()
        {
            // Only a ParameterDevice can be defaulted; any other ChannelDevice, or a running
            // recording, makes this a no-op.
            if (IsStopped && ChannelDevice is ParameterDevice parameterDevice)
            {
                ScopeDefinitionDefaulter?.Default(parameterDevice.Device);
            }
        }

        public void RequestSaveAs()
        {
            if (IsStopped)
            {
                ScopeManager?.SaveAs();
            }
        }

        private void OnTabsChanged(ScopeTabCollection oldTabs, ScopeTabCollection newTabs)
        {
            if (oldTabs != null)
            {
                foreach (var tab in oldTabs)
                {
                    // Old tabs lose their back-reference so they no longer act on this control.
                    tab.ScopeControl = null;
                }
            }
            if (newTabs != null)
            {
                foreach (var tab in newTabs)
                {
                    tab.ScopeControl = this;
                }
                // The selected item follows the collection's SelectedTab both ways, so selecting
                // in code or by clicking keeps the two in step.
                tabControl.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty,
                    new Binding(nameof(ScopeTabCollection.SelectedTab)) { Source = newTabs, Mode = BindingMode.TwoWay });
            }
            tabControl.ItemsSource = newTabs;
        }

        private void OnScopeDefinitionChanged()
        {
            // A definition set while recording is not pushed to the plotter here; StartRecording
            // applies it the next time.
            if (ScopeDefinition != null && IsStopped)
            {
                ApplyDefinition(ScopeDefinition);
                foreach (var channel in ScopeDefinition.Channels)
                {
                    var dataId = channel.SeriesDefinitionFromChannel()?.DataId;
                    if (dataId != null && channel.TraceData != null)
                    {
                        // Saved traces are restored after ApplyDefinition has created the series,
                        // so each trace lands on the series just made from the same channel.
                        SeriesPlotterControl.SetScopeTraceData(dataId, channel.TraceData);
                    }
                }
                SeriesPlotterControl.SetTriggerMarkerTimes(ScopeDefinition.StartTriggerTimes, ScopeDefinition.StopTriggerTimes);
            }
        }

        /// <summary>
        /// Hands the channels, plot settings and triggers of the definition to the plotter. A series trigger follows
        /// the channel it names (1-based over the definition's channels).
        /// </summary>
        private void ApplyDefinition(ScopeDefinition definition)
        {
            // The channels are copied once, so the trigger indexes below count over the same order
            // used to build the series.
            var channels = definition.Channels.ToList();
            var seriesDefinitions = new List<SeriesDefinition>();
            foreach (var channel in channels)
            {
                var seriesDefinition = channel.SeriesDefinitionFromChannel();
                if (seriesDefinition != null)
                {
                    seriesDefinitions.Add(seriesDefinition);
                }
            }
            // SeriesLength is set before the channels are handed over. The per-series settings
            // follow, only for channels that have a data id.
            SeriesPlotterControl.SeriesLength = definition.NumberOfDataPoints;
            SeriesPlotterControl.SetChannels(seriesDefinitions);
            foreach (var channel in channels)
            {
                var dataId = channel.SeriesDefinitionFromChannel()?.DataId;
                if (dataId == null)
                {
                    continue;
                }
                // A colour with zero alpha is not sent, so the series keeps the plotter's own
                // colour.
                if (channel.ViewColor.A != 0)
                {
                    SeriesPlotterControl.SetSeriesColour(dataId, System.Drawing.Color.FromArgb(channel.ViewColor.A, channel.ViewColor.R, channel.ViewColor.G, channel.ViewColor.B));
                }
                SeriesPlotterControl.SetAutoScale(dataId, channel.Autoscale);
                // A fixed scale is sent only when autoscale is off and the range is non-empty.
                // With YAxisMin 0 and YAxisMax 0, nothing is sent and the series keeps its
                // previous scale.
                if (!channel.Autoscale && channel.YAxisMax > channel.YAxisMin)
                {
                    SeriesPlotterControl.SetYAxisScale(dataId, channel.YAxisMin, channel.YAxisMax);
                }
                SeriesPlotterControl.SetLineWidth(dataId, channel.PlotLineThickness);
                SeriesPlotterControl.SetSeriesFill(dataId, channel.Fill);
            }

            // Example: with three channels, SelectedChannelIndex 2 picks the second channel and
            // its data id becomes the trigger's series. An index of 0 or 4 gives null, and the
            // trigger's data id is left as it was.
            var startChannel = ChannelAt(channels, definition.StartTrigger.SelectedChannelIndex);
            if (startChannel != null)
            {
                definition.StartTrigger.StartOnSeriesDataId = startChannel.SeriesDefinitionFromChannel()?.DataId;
            }
            var stopChannel = ChannelAt(channels, definition.StopTrigger.SelectedChannelIndex);
            if (stopChannel != null)
            {
                definition.StopTrigger.StopOnSeriesDataID = stopChannel.SeriesDefinitionFromChannel()?.DataId;
            }
            // The triggers are handed over only after their data ids have been filled in above.
            SeriesPlotterControl.StartTrigger = definition.StartTrigger;
            SeriesPlotterControl.StopTrigger = definition.StopTrigger;
            SeriesPlotterControl.AutoRearmTriggers = definition.AutoRearmTriggers;
            SeriesPlotterControl.PlotWidthSecs = (double)definition.PlotWidthSecs;
            SeriesPlotterControl.ShowLabels = definition.ShowYAxisLabel;
            SeriesPlotterControl.SetStyle(definition.ScopeStyle);
        }

        private static ChannelViewModel ChannelAt(List<ChannelViewModel> channels, int index)
        {
            // Out-of-range indexes, including 0 and negatives, give null instead of throwing.
            return index >= 1 && index <= channels.Count ? channels[index - 1] : null;
        }

        private void OnStartedRecording(object sender, EventArgs e)
        {
            if (ScopeDefinition != null)
            {
                ScopeDefinition.DataRecording = true;
            }
        }

        private void OnStoppedRecording(object sender, StoppedRecordingEventArgs args)
        {
            if (ScopeDefinition != null)
            {
                ScopeDefinition.DataRecording = false;
                // Reads the traces back into the definition. GetScopeDefinition does this only if
                // the plotter no longer reports recording at this point.
                GetScopeDefinition();
            }
        }

        private void ButtonStart_OnClick(object sender, RoutedEventArgs e)
        {
            StartRecording();
        }

        private void ButtonStop_OnClick(object sender, RoutedEventArgs e)
        {
            // The stop button always reports the stop as user initiated.
            StopRecording(StopRecordingReason.USER_INITIATED);
        }
    }
}
