/*
 * Keeps a group of ScottPlot WPF charts working as one scope display with a shared time axis in
 * milliseconds. AddPlot registers each chart, pairing its Plot with per-chart state and hooking
 * mouse events and an axis-limits handler that copies X limits to the other charts, so a zoom or
 * pan on one moves all. Cursor spans, trigger marker lines and the hover crosshair are kept in
 * step across the charts through the shared list, and the first chart is the reference for reading
 * times and setting limits. The mouse handlers share the _mouseDown, _cursorsShown and _recording
 * flags, and most public methods expect at least one chart to have been added.
 */
using NLog;
using ScottPlot;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Plottables = ScottPlot.Plottables;

namespace FenveZa.Scope
{
    public class PlotManager
    {
        /// <summary>
        /// Per-chart state in the order charts were added; index 0 is the reference chart whose
        /// limits, markers and cursor times are read by GetTriggerMarkerTimes, GetCursorTimes,
        /// PlotWidthMs and ShowAnnotation.
        /// </summary>
        private readonly List<PlotAttributes> _plots = new List<PlotAttributes>();
        /// <summary>
        /// Maps each Plot back to its WPF control, which holds Visibility and the Refresh call;
        /// visibility checks, Refresh and MakePlotsVisible go through this map rather than _plots.
        /// </summary>
        private readonly Dictionary<Plot, ScottPlot.WPF.WpfPlot> _plotMap = new Dictionary<Plot, ScottPlot.WPF.WpfPlot>();

        /// <summary>
        /// Static, so it is shared by every PlotManager and filled by the first constructor call;
        /// all instances cycle through the same palette.
        /// </summary>
        private static Color[] _colours;
        /// <summary>
        /// Index of the colour last returned by NextColour; starting at 0 means the first call
        /// returns the second palette entry.
        /// </summary>
        private int _nextColourIndex;
        
        /// <summary>
        /// GetTriggerMarkerTimes also compares each line's colour with this value to tell start
        /// markers from stop markers, so changing it changes that classification too.
        /// </summary>
        private static Color _startTriggerColour = Colors.Green;
        private static Color _stopTriggerColour = Colors.Red;
        
        private ScopeStyler _styler = new ScopeStyler();

        /// <summary>
        /// Width of the visible time window; PlotWidthMs, ResetZoomAndSyncSlider and
        /// SyncSliderAtLeft use it to size the window that ends at the latest sample.
        /// </summary>
        private double _plotWidthMs = 1000;

        /// <summary>
        /// True after AddCursorsAtTimes and false after RemoveCursors; while true, mouse moves
        /// drive span dragging and pointer shapes instead of the value crosshair.
        /// </summary>
        private bool _cursorsShown;
        /// <summary>
        /// Set on every left press and cleared on release, whether or not a span was hit.
        /// </summary>
        private bool _mouseDown;
        /// <summary>
        /// While true, Plot_MouseMove ignores all input.
        /// </summary>
        private bool _recording;

        private const float _leftMinumumPadding = 70f;
        private const float _rightPadding = 10f;
        private const float _bottomPadding = 10f;
        private const float _lastBottomPadding = 60f;
        private const float _topPadding = 10f;

        /// <summary>
        /// Fill of the cursor span: blue at alpha 50 out of 255, so traces behind it stay visible.
        /// </summary>
        private Color _cursor0Colour = Color.FromColor(System.Drawing.Color.FromArgb(50, System.Drawing.Color.Blue));
        private Color _cursor1Colour = Colors.CadetBlue;

        /// <summary>
        /// Raised when a span drag starts and on each drag step; see FireCursorUpdated.
        /// </summary>
        public event EventHandler CursorUpdated;

        /// <summary>
        /// Read once per chart inside AddPlot, so it must be assigned before charts are added;
        /// later assignments do not reach menus already built.
        /// </summary>
        public Action<IPlotControl> RequestCSVExport { get; set; }
        public Action<IPlotControl> RequestSaveData { get; set; }
        /// <summary>
        /// Optional for SyncSliderAtLeft, which skips the update when it is null, but
        /// ResetZoomAndSyncSlider writes to it without a check.
        /// </summary>
        public Slider PlotSlider { get; set; }

        public bool ShowLabels { get; set; } = true;

        /// <summary>
        /// Per-chart bundle: the Plot, its Y axes, the cursor span with its drag state, the trigger
        /// markers and the lazily created hover crosshair, ring marker and label.
        /// </summary>
        private class PlotAttributes
        {
            public Plot Plot { get; set; }
            public YAxes YAxes { get; set; }

            public Plottables.HorizontalSpan HorizontalSpan { get; set; }
            /// <summary>
            /// Non-null only between a left press on a span and the release; it is set on every
            /// chart so all spans move together.
            /// </summary>
            public AxisSpanUnderMouse SpanBeingDragged { get; set; }

            /// <summary>
            /// Created together on the first ShowTraceValueVisuals call and reused afterwards; all
            /// three stay null until then, which HideTraceVisuals checks through _crosshair.
            /// </summary>
            public Plottables.Crosshair _crosshair;
            public Plottables.Marker _highlightMarker;
            public Plottables.Text _highlightText;
            /// <summary>
            /// Trigger markers in the order they were added. ClearTriggerMarkersBefore does not
            /// rely on this order being ascending in time.
            /// </summary>
            public List<IPlottable> Markers { get; private set; }

            public PlotAttributes()
            {
                Markers = new List<IPlottable>();
            }

            /// <summary>
            /// Removes each marker from the Plot before emptying the list, so no line stays drawn
            /// without being tracked.
            /// </summary>
            public void ClearMarkers()
            {
                foreach (IPlottable marker in this.Markers)
                {
                    this.Plot.Remove(marker);
                }

                this.Markers.Clear();
            }

            /// <summary>
            /// Places the crosshair, ring marker and value label on the given point, moving each
            /// onto the series' Y axis so they line up with a trace drawn on a secondary axis. The
            /// label starts 7 px right and 7 px up from the point; after the first call the last
            /// rendered label size is used to flip it below or to the left when it would cross the
            /// data area's top or right edge.
            /// </summary>
            public void ShowTraceValueVisuals(SeriesPlots seriesPlots, DataPoint point, Plottables.SignalXY seriesPlot, Pixel closestPixel, Color labelColour)
            {
                float xLabelOffset = 7;
                float yLabelOffset = -7;

                // On first use nothing has rendered yet, so the label size is unknown and the
                // default offsets are kept.
                if (_crosshair == null)
                {
                    this._crosshair = this.Plot.Add.Crosshair(0, 0);
                    this._highlightMarker = this.Plot.Add.Marker(0.0, 0.0, shape: MarkerShape.FilledCircle, size: 10.0F);
                    this._highlightMarker.Shape = MarkerShape.OpenCircle;
                    this._highlightMarker.Size = 17;
                    this._highlightMarker.LineWidth = 2;
                    this._highlightText = this.Plot.Add.Text("", 0, 0);
                    this._highlightText.LabelAlignment = Alignment.LowerLeft;
                    this._highlightText.LabelBold = true;
                }
                else 
                {
                    // Stop label going out of top of graph
                    if (float.IsNaN(this._highlightText.LabelLastRenderPixelRect.Height) == false && 
                        float.IsNaN(Plot.LastRender.DataRect.Top) == false)
                    {
                        // Example: point at pixel Y 30, label 20 px tall, data top at 10: 30 - 20
                        // - 7 = 3, which is at or above the top, so the offset becomes 27 and the
                        // label sits below the point.
                        if (closestPixel.Y - this._highlightText.LabelLastRenderPixelRect.Height - 7 <= Plot.LastRender.DataRect.Top)
                        {
                            yLabelOffset = this._highlightText.LabelLastRenderPixelRect.Height + 7;
                        }
                    }
                    
                    // Stop label going out of right of right of graph
                    if (float.IsNaN(this._highlightText.LabelLastRenderPixelRect.Width) == false && 
                        float.IsNaN(Plot.LastRender.DataRect.Left) == false)
                    {
                        // Example: point at X 500, label 80 px wide, data right edge at 560: 500 +
                        // 80 + 7 = 587 >= 560, so the offset becomes -87 and the label ends just
                        // left of the point.
                        if (closestPixel.X + this._highlightText.LabelLastRenderPixelRect.Width + 7 >= Plot.LastRender.DataRect.Right)
                        {
                            xLabelOffset = 0 - (this._highlightText.LabelLastRenderPixelRect.Width + 7);
                        }
                    }
                }
                this._highlightText.OffsetX = xLabelOffset;
                this._highlightText.OffsetY = yLabelOffset;

                this._crosshair.Axes.YAxis = seriesPlot.Axes.YAxis;
                this._crosshair.IsVisible = true;
                this._crosshair.Position = point.Coordinates;
                // The crosshair and ring take the trace's marker fill colour so the highlight
                // matches the hovered line.
                this._crosshair.LineColor = seriesPlot.MarkerStyle.FillColor;

                this._highlightMarker.Axes.YAxis = seriesPlot.Axes.YAxis;
                this._highlightMarker.IsVisible = true;
                this._highlightMarker.Location = point.Coordinates;
                this._highlightMarker.MarkerStyle.LineColor = seriesPlot.MarkerStyle.FillColor;

                string text = "";

                // SeriesPlots may supply a display string for the value; when it is not set, has
                // no ID for this line or returns empty, the value is printed with up to six
                // decimals, so 1.2345678 shows as 1.234568.
                if (seriesPlots != null)
                {
                    SeriesDataID serDataID = seriesPlots.GetSeriesDataIDForPlot(seriesPlot);

                    if (serDataID != null)
                    {
                        text = seriesPlots.DisplayStringForYValue(serDataID, point.Y);
                    }
                }

                if (String.IsNullOrEmpty(text))
                {
                    text = String.Format("{0:0.######}", point.Y);
                }

                this._highlightText.Axes.YAxis = seriesPlot.Axes.YAxis;
                this._highlightText.IsVisible = true;
                this._highlightText.Location = point.Coordinates;
                // The X part comes from TickFormatter, so its units follow the current zoom width,
                // for example "2.5s, 1.234568".
                this._highlightText.LabelText = String.Format("{0:0.##}, {1}", TickFormatter(this.Plot, point.X), text);
                this._highlightText.LabelFontColor = labelColour;
            }

            /// <summary>
            /// Returns true only when the visuals were visible and have just been hidden, so
            /// callers refresh only when something changed.
            /// </summary>
            public bool HideTraceVisuals()
            {
                bool hideOccurred = false;

                if (_crosshair != null && _crosshair.IsVisible)
                {
                    this._crosshair.IsVisible = false;
                    this._highlightMarker.IsVisible = false;
                    this._highlightText.IsVisible = false;
                    hideOccurred = true;
                }

                return hideOccurred;
            }

            /// <summary>
            /// Asks each visible SignalXY for its nearest point within 15 px of the mouse,
            /// converting the mouse pixel on that line's own axes, then compares squared pixel
            /// distances so the closest point wins even across lines on different Y axes. Returns
            /// true when the visuals were shown or just hidden, telling the caller to redraw.
            /// </summary>
            public bool LabelClosestPoint(SeriesPlots seriesPlots, Pixel mousePixel, Color labelColour)
            {
                bool doRender = false;

                IEnumerable<Plottables.SignalXY> signalXYPlots = this.Plot.GetPlottables<Plottables.SignalXY>();

                if (signalXYPlots != null)
                {
                    // Find the closest parameter line to the mouse

                    double minimumXSquaredPlusYSquared = double.MaxValue;
                    DataPoint closestPoint = DataPoint.None;
                    Plottables.SignalXY closestLine = null;
                    Pixel closestPixel = Pixel.Zero;

                    foreach (Plottables.SignalXY line in signalXYPlots)
                    {
                        if (line.IsVisible)
                        {
                            Coordinates mouseLocation = this.Plot.GetCoordinates(mousePixel, line.Axes.XAxis, line.Axes.YAxis);
                            double searchRadius = 15;
                            DataPoint point = line.GetNearest(mouseLocation, this.Plot.LastRender, (float)searchRadius);

                            if (point.IsReal)
                            {
                                Pixel pt = this.Plot.GetPixel(point.Coordinates, line.Axes.XAxis, line.Axes.YAxis);
                                // Squared distance skips the square root because only the ordering
                                // matters; offsets of 3 and 4 px give 25.
                                double xSquaredPlusYSquared = (pt.Y - mousePixel.Y) * (pt.Y - mousePixel.Y) + (pt.X - mousePixel.X) * (pt.X - mousePixel.X);

                                if (xSquaredPlusYSquared < minimumXSquaredPlusYSquared)
                                {
                                    minimumXSquaredPlusYSquared = xSquaredPlusYSquared;
                                    closestLine = line;
                                    closestPoint = point;
                                    closestPixel = pt;
                                }
                            }
                        }
                    }

                    // No line had a point in range, so any existing highlight is removed.
                    if (closestLine == null)
                    {
                        doRender = HideTraceVisuals();
                    }
                    else 
                    {
                        ShowTraceValueVisuals(seriesPlots, closestPoint, closestLine, closestPixel, labelColour);
                        doRender = true;
                    }
                }

                return doRender;
            }
        }

        /// <summary>
        /// Write-only; used only for the hover label text, and may stay unset.
        /// </summary>
        public SeriesPlots SeriesPlots { set { _seriesPlots = value; } }
        private SeriesPlots _seriesPlots;


        public PlotManager()
        {
            // The palette is static, so only the first instance builds it.
            if (PlotManager._colours == null)
            {
                PlotManager._colours = new Color[] {
                    Colors.Maroon,
                    Colors.Teal,
                    Colors.Brown,
                    Colors.Navy,
                    Colors.Olive,
                    Colors.Black,
                    Colors.Red,
                    Colors.DarkOrange,
                    Colors.Orange,
                    Colors.DarkTurquoise,
                    Colors.Green,
                    Colors.Cyan,
                    Colors.Blue,
                    Colors.Purple,
                    Colors.Magenta,
                    Colors.Gray };
            }
        }

        /// <summary>
        /// Builds a new list on each call, so adding to it does not register a chart.
        /// </summary>
        public List<ScottPlot.WPF.WpfPlot> WpfPlots
        {
            get { return _plotMap.Values.ToList(); }
        }

        public bool Recording 
        {
            get { return _recording; }
            // Setting false hides any hover visuals and refreshes only if something was hidden;
            // setting true leaves them as they are and stops mouse-move handling.
            set 
            { 
                _recording = value;
                if (_recording == false)
                {
                    // If we're not recording then just hide the trace visuals
                    // if they're currently visible

                    if (HideAllTraceVisuals())
                    {
                        this.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Setting it recolours spans on visible charts at once; spans created later by
        /// AddCursorsAtTimes also use it.
        /// </summary>
        public Color Cursor0Colour
        {
            get { return _cursor0Colour; }
            set 
            {
                _cursor0Colour = value;
                this.SetAllCursor0Colours();
            }
        }

        Plottables.Annotation _annotation;

        /// <summary>
        /// Draws on the first chart only and removes any previous annotation first, so at most one
        /// is shown; needs at least one chart.
        /// </summary>
        public void ShowAnnotation(string text)
        {
            this.RemoveAnnotation();

            this._annotation = this._plots[0].Plot.Add.Annotation(text);
            this._annotation.LabelFontSize = 24;
            this._annotation.LabelFontColor = Colors.Red;
            this._annotation.LabelShadowColor = Colors.Transparent;
            this._annotation.LabelBackgroundColor = Colors.LightBlue;
            this._annotation.LabelBorderWidth = 2;
            this._annotation.LabelBorderColor = Colors.Magenta;
            this.Refresh();
        }

        /// <summary>
        /// Refreshes only when an annotation was actually removed.
        /// </summary>
        public void RemoveAnnotation()
        {
            if (this._annotation != null)
            {
                this._plots[0].Plot.Remove(this._annotation);
                this._annotation = null;
                this.Refresh();
            }
        }

        public void ClearTriggerMarkers()
        {
            if (_plots.Count > 0)
            {
                foreach (var plot in _plots)
                {
                    plot.ClearMarkers();
                }
            }
        }

        /// <summary>
        /// Reads only the first chart's markers, since every chart gets a line at the same times.
        /// Any line whose colour is not the start colour is counted as a stop marker, and each list
        /// keeps the order the markers were added.
        /// </summary>
        public void GetTriggerMarkerTimes(out List<double> startTriggerTimes, out List<double> stopTriggerTimes)
        {
            startTriggerTimes = new List<double>();
            stopTriggerTimes = new List<double>();

            foreach (Plottables.VerticalLine line in this._plots[0].Markers)
            {
                if (line.Color.Equals(_startTriggerColour))
                {
                    startTriggerTimes.Add(line.X);
                }
                else // must be end trigger
                {
                    stopTriggerTimes.Add(line.X);
                }
            }
        }

        /// <summary>
        /// Replaces all markers on every chart; a null list adds nothing. Example: starts {100,
        /// 300} and stops {200} give three lines per chart, with labels only on the first chart.
        /// </summary>
        public void SetTriggerMarkerTimes(List<double> startTriggerTimes, List<double> stopTriggerTimes)
        {
            this.ClearTriggerMarkers();

            if (startTriggerTimes != null)
            {
                foreach (double triggerTime in startTriggerTimes)
                {
                    this.ShowStartTriggerMarker(triggerTime);
                }
            }

            if (stopTriggerTimes != null)
            {
                foreach (double triggerTime in stopTriggerTimes)
                {
                    this.ShowStopTriggerMarker(triggerTime);
                }
            }       
        }

        /// <summary>
        /// This removes all trigger markers that occurred before the time specified
        /// </summary>
        /// <param name="time"></param>
        public void ClearTriggerMarkersBefore(double time)
        {
            // Removes every marker in each chart's list that is before time, wherever it is in the
            // list: start and stop markers are each in ascending order but not together, so every
            // marker is checked. They are taken from the Plot inside the loop but from the list only
            // after it, because the list cannot change while it is being enumerated.
            if (_plots.Count > 0)
            {
                foreach (var plot in _plots)
                {
                    foreach (Plottables.VerticalLine triggerMarker in plot.Markers)
                    {
                        if (triggerMarker.X < time)
                        {
                            plot.Plot.Remove(triggerMarker);
                        }
                    }

                    plot.Markers.RemoveAll(m => ((Plottables.VerticalLine)m).X < time);
                }
            }
        }

        /// <summary>
        /// Gives the left axis a 15 px minimum when a chart shows no Y axis and lets it shrink
        /// freely otherwise, so an empty chart keeps some left margin.
        /// </summary>
        public void SetYAxisLeftMargin()
        {
            foreach (PlotAttributes plotAttributes in _plots)
            {
                if (plotAttributes.YAxes.NumberOfVisibleAxes == 0)
                {
                    plotAttributes.Plot.Axes.Left.MinimumSize = 15;
                }
                else
                {
                    plotAttributes.Plot.Axes.Left.MinimumSize = 0;
                }
            }
        }

        /// <summary>
        /// Adds one dashed green line per chart at the same time; only the first chart's line
        /// carries the label, placed on the opposite axis side, so the text appears once for the
        /// stack. Does nothing when no charts are registered.
        /// </summary>
        public void ShowStartTriggerMarker(double triggerTime)
        {
            bool first = true;

            foreach (PlotAttributes plotAttributes in this._plots)
            {
                Plottables.VerticalLine verticalLine = plotAttributes.Plot.Add.VerticalLine(
                    triggerTime, 2, _startTriggerColour, LinePattern.Dashed);

                if (first)
                {
                    first = false;
                    verticalLine.Text = Properties.Resources.StartTrigger;
                    verticalLine.LabelAlignment = Alignment.LowerLeft;
                    verticalLine.LabelBackgroundColor = verticalLine.Color.WithAlpha(0.5);
                    verticalLine.LabelOppositeAxis = true;
                    verticalLine.LabelOffsetY = 24;
                    verticalLine.LabelFontSize = 10;
                }

                plotAttributes.Markers.Add(verticalLine);
            }
        }

        /// <summary>
        /// Works as ShowStartTriggerMarker does, but the lines are dotted and red and the first one
        /// carries the stop text.
        /// </summary>
        public void ShowStopTriggerMarker(double triggerTime)
        {
            bool first = true;

            foreach (PlotAttributes plotAttributes in this._plots)
            {
                Plottables.VerticalLine verticalLine = plotAttributes.Plot.Add.VerticalLine(
                    triggerTime, 2, _stopTriggerColour, LinePattern.Dotted);

                if (first)
                {
                    first = false;
                    verticalLine.Text = Properties.Resources.StopTrigger;
                    verticalLine.LabelAlignment = Alignment.LowerLeft;
                    verticalLine.LabelBackgroundColor = verticalLine.Color.WithAlpha(0.5);
                    verticalLine.LabelOppositeAxis = true;
                    verticalLine.LabelOffsetY = 24;
                    verticalLine.LabelFontSize = 10;
                }

                plotAttributes.Markers.Add(verticalLine);
            }
        }

        /// <summary>
        /// Chooses the format from the given plot's current view width, read as milliseconds. Under
        /// 1 ms it keeps up to four decimals (0.25 gives "0.25ms"); under 100 ms up to three (12.5
        /// gives "12.5ms"); under 1000 ms whole milliseconds (123.7 gives "123.0 ms"); otherwise
        /// seconds (2500 gives "2.5s").
        /// </summary>
        public static string TickFormatter(Plot plot, double time)
        {
            AxisLimits limits = plot.Axes.GetLimits();
            double viewPortWidthMs = limits.Right - limits.Left;
            string strTime;

            if (viewPortWidthMs < 1)
            {
                strTime = time.ToString("0.0###") + "ms";
            }
            else if (viewPortWidthMs < 100)
            {
                strTime = time.ToString("0.0##") + "ms";
            }
            else if (viewPortWidthMs < 1000)
            {
                strTime = ((int)time).ToString("0.0##") + " ms";
            }
            else
            {
                strTime = (time / 1000.0).ToString("0.0##") + "s";
            }

            return strTime;
        }

        
        /// <summary>
        /// Times come from the first chart's span; both stay 0 when there are no charts or no span
        /// has been created.
        /// </summary>
        public void GetCursorTimes(out double x0Time, out double x1Time)
        {
            x0Time = 0;
            x1Time = 0;

            if (_plots.Count > 0)
            {
                PlotAttributes plotAttributes = _plots[0];
                if (plotAttributes.HorizontalSpan != null)
                {
                    x0Time = plotAttributes.HorizontalSpan.Left;
                    x1Time = plotAttributes.HorizontalSpan.Right;
                }
            }
        }

        /// <summary>
        /// Spans are added only to charts that are visible now, which is why MakePlotsVisible
        /// removes and re-adds them after changing visibility. Callers remove existing spans first,
        /// as AddCursors and MakePlotsVisible do. _cursorsShown is set even when no chart was
        /// visible.
        /// </summary>
        public void AddCursorsAtTimes(double x0Time, double x1Time)
        {
            // Add cursors

            foreach (PlotAttributes plotAttributes in this._plots)
            {
                if (this._plotMap[plotAttributes.Plot].Visibility == Visibility.Visible)
                {
                    plotAttributes.HorizontalSpan = plotAttributes.Plot.Add.HorizontalSpan(x0Time, x1Time, Cursor0Colour);
                    plotAttributes.HorizontalSpan.IsDraggable = true;
                    plotAttributes.HorizontalSpan.IsResizable = true;
                    plotAttributes.HorizontalSpan.LineColor = Colors.Navy;
                    plotAttributes.HorizontalSpan.LineWidth = 1;
                    plotAttributes.HorizontalSpan.LinePattern = LinePattern.Dashed;
                    plotAttributes.SpanBeingDragged = null;
                }
            }

            _cursorsShown = true;
        }

        /// <summary>
        /// Places the span over the middle half of the first chart's view; limits 0 to 1000 ms give
        /// 250 to 750.
        /// </summary>
        public void AddCursors()
        {
            if (_plots.Count > 0)
            {
                // Get rid of existing cursors if any

                this.RemoveCursors();

                // Add cursors

                AxisLimits limits = this._plots[0].Plot.Axes.GetLimits();
                double x0Time = (limits.Right - limits.Left) / 4.0 + limits.Left;
                double x1Time = (limits.Right - limits.Left) * 3.0 / 4.0 + limits.Left;

                AddCursorsAtTimes(x0Time, x1Time);
            }
        }

        /// <summary>
        /// Skips charts whose control is hidden or that have no span.
        /// </summary>
        private void SetAllCursor0Colours()
        {
            foreach (PlotAttributes plotAttributes in this._plots)
            {
                if (this._plotMap[plotAttributes.Plot].Visibility == Visibility.Visible)
                {
                    if (plotAttributes.HorizontalSpan != null)
                    {
                        plotAttributes.HorizontalSpan.FillColor = this.Cursor0Colour;
                    }
                }
            }
        }

        public ScopeStyle GetScopeStyle()
        {
            return this._styler.CurrentScopeStyle;
        }

        /// <summary>
        /// Stores the style in the styler, reapplies it to every chart and redraws; charts added
        /// later get it in AddPlot.
        /// </summary>
        public void SetScopeStyle(ScopeStyle scopeStyle)
        {
            this._styler.CurrentScopeStyle = scopeStyle;

            foreach (PlotAttributes plotAttributes in this._plots)
            {
                this._styler.ApplyCurrentStyle(plotAttributes.Plot);
            }

            this.Refresh();
        }

        /// <summary>
        /// Reapplies the stored style without changing it, then redraws.
        /// </summary>
        public void ApplyCurrentStyle()
        {
            foreach (PlotAttributes plotAttributes in this._plots)
            {
                this._styler.ApplyCurrentStyle(plotAttributes.Plot);
            }

            this.Refresh();
        }

        public double PlotWidthMs
        {
            get
            {
                return this._plotWidthMs;
            }
            // Keeps the first chart's left edge and moves only the right edge, so left 2000 with
            // width 500 gives 2000 to 2500; the other charts follow through the axis-limits
            // handler. Needs at least one chart.
            set
            {
                _plotWidthMs = value;

                // Set the new axis limits

                AxisLimits limits = this._plots[0].Plot.Axes.GetLimits();
                double xMin = limits.Left;
                double xMax = xMin + _plotWidthMs;

                SetAxisLimitsX(xMin, xMax);
            }
        }

        /// <summary>
        /// Carries no times; GetCursorTimes supplies them.
        /// </summary>
        private void FireCursorUpdated()
        {
            // This is responsible for letting MainWindow know the cursor has been dragged

            if (this.CursorUpdated != null)
            {
                this.CursorUpdated(this, new EventArgs());
            }
        }

        /// <summary>
        /// Also re-enables each chart's own mouse and keyboard handling in case a drag left it
        /// disabled.
        /// </summary>
        public void RemoveCursors()
        {
            foreach (PlotAttributes plotAttributes in this._plots)
            {
                if (plotAttributes.HorizontalSpan != null)
                {
                    plotAttributes.Plot.Remove(plotAttributes.HorizontalSpan);
                    plotAttributes.SpanBeingDragged = null;
                    plotAttributes.Plot.PlotControl.UserInputProcessor.Enable();
                }
            }
            _cursorsShown = false;
        }

        /// <summary>
        /// Returns the palette entry after the last one returned, wrapping at the end. With 16
        /// colours, the first call after Clear gives index 1 (Teal), and at index 15 the next call
        /// wraps to 0 (Maroon). Black is returned only for an empty palette.
        /// </summary>
        public Color NextColour()
        {
            Color col = Colors.Black;

            if (PlotManager._colours.Length > 0)
            {
                // Cycle through the predefined colours and return
                // each in turn when called. When we are out of colours
                // wrap back round to the start

                if ((this._nextColourIndex + 1) >= PlotManager._colours.Length)
                {
                    this._nextColourIndex = 0;
                }
                else
                {
                    this._nextColourIndex++;
                }

                col = PlotManager._colours[this._nextColourIndex];
            }

            return col;
        }

        /// <summary>
        /// Clears every Plot and its Y axes and forgets all charts, which must be registered again
        /// with AddPlot; resetting the index restarts the palette for the next set of traces.
        /// </summary>
        public void Clear()
        {
            // Clear plots

            foreach (PlotAttributes plotAttributes in this._plots)
            {
                plotAttributes.Plot.Clear();
                plotAttributes.YAxes.Clear();
            }

            this._plots.Clear();
            this._plotMap.Clear();

            // Reset the next colour index, ready for the next group of plots

            this._nextColourIndex = 0;
            
        }

        /// <summary>
        /// Copies the X limits of the chart that changed onto the others, refreshing only charts
        /// whose limits differed so one change does not redraw everything.
        /// </summary>
        private void ApplyLayoutToOtherPlots(ScottPlot.Plot plot)
        {
            AxisLimits limits = plot.Axes.GetLimits();

            foreach (PlotAttributes plotAttributes in this._plots)
            {
                if (plotAttributes.Plot.PlotControl != plot)
                {
                    AxisLimits otherLimits = plotAttributes.Plot.Axes.GetLimits();
                    plotAttributes.Plot.Axes.SetLimitsX(limits);
                    if (limits != otherLimits)
                    {
                        plotAttributes.Plot.PlotControl.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Registers a chart: builds its state, applies the current style, replaces its context
        /// menu and hooks the mouse handlers. The -= before each += keeps a handler from being
        /// attached twice when the same control is registered again.
        /// </summary>
        public void AddPlot(ScottPlot.WPF.WpfPlot plot)
        {
            PlotAttributes plotAttributes = new PlotAttributes();

            plotAttributes.Plot = plot.Plot;
            plotAttributes.YAxes = new YAxes(plot.Plot);
            this._styler.ApplyCurrentStyle(plot.Plot);

            // Set up the Menu for this plot

            plot.Menu.Clear();
            // Copying into locals ties each menu item to the callbacks set at this moment.
            Action<IPlotControl> requestCsvExport = RequestCSVExport, requestSaveData = RequestSaveData;
            plot.Menu.Add(Properties.Resources.ResetZoomString, p => ResetZoomAndSyncSlider(plot));
            plot.Menu.Add(Properties.Resources.ExportToCSVString + " (.csv)", p => requestCsvExport(plot));
            plot.Menu.Add(Properties.Resources.SaveConfigMenuString + " (.scp)", p => requestSaveData(plot));

            plot.MouseLeftButtonDown -= Plot_MouseLeftButtonDown;
            plot.MouseLeftButtonDown += Plot_MouseLeftButtonDown;

            plot.MouseLeftButtonUp -= Plot_MouseLeftButtonUp;
            plot.MouseLeftButtonUp += Plot_MouseLeftButtonUp;

            plot.MouseMove -= Plot_MouseMove;
            plot.MouseMove += Plot_MouseMove;

            plot.MouseLeave -= PlotOnMouseLeave;
            plot.MouseLeave += PlotOnMouseLeave;

            this._plots.Add(plotAttributes);
            // Keyed by Plot, so the WpfPlot can be found from the Plot that events and _plots
            // carry.
            this._plotMap.Add(plot.Plot, plot);

            // Apply layout changes via render event handlers
            // This means that any layout changes e.g. reset zoom
            // applied to one plot automatically get applied to all other plots

            plot.Plot.RenderManager.AxisLimitsChanged += this.ApplyLayoutHandler;
        }

        /// <summary>
        /// The source is cast to Plot; any other sender is ignored.
        /// </summary>
        private void ApplyLayoutHandler(object source, RenderDetails details)
        {
            Plot plot = source as Plot;

            // Ensure that we've got a valid plot

            if (plot != null)
            {
                this.ApplyLayoutToOtherPlots(plot);
            }
        }

        /// <summary>
        /// Sets the slider range to the first chart's first trace data span and its value to the
        /// start of a PlotWidthMs window ending at the last sample. Example: data 0 to 5000 with
        /// width 1000 gives value 4000; data ending at 600 gives 0. The passed plot is only checked
        /// for null.
        /// </summary>
        public void SyncSliderAtLeft(ScottPlot.Plot plot)
        {
            this.DisableSlider = true;

            if ((plot != null) && (this.PlotSlider != null))
            {
                var firstFoundPlot = this._plots[0].Plot.GetPlottables<Plottables.SignalXY>().FirstOrDefault();
                if (firstFoundPlot != null)
                {
                    var limits = firstFoundPlot.Data.GetAxisLimits();
                    // A minimum of positive infinity or NaN means no usable data, so the slider is
                    // left unchanged.
                    bool minValid = limits.XRange.Min != double.PositiveInfinity && !double.IsNaN(limits.XRange.Min);

                    if (minValid)
                    {
                        double sliderValue;

                        if (limits.XRange.Max > this.PlotWidthMs)
                        {
                            sliderValue = limits.XRange.Max - this.PlotWidthMs;
                        }
                        else
                        {
                            sliderValue = 0;
                        }

                        this.PlotSlider.Minimum = limits.XRange.Min;
                        this.PlotSlider.Maximum = limits.XRange.Max;
                        this.PlotSlider.Value = sliderValue;
                    }
                }
            }

            this.DisableSlider = false;
        }

        
        /// <summary>
        /// True while this class is changing the slider itself, so code reacting to slider changes
        /// can tell them from moves by the user.
        /// </summary>
        public bool DisableSlider { get; private set; }

        /// <summary>
        /// Looks at the first SignalXY of every chart and keeps the largest maximum and the largest
        /// minimum; with no data the result is 0 to 1. Example: traces spanning 0 to 4000 and 100
        /// to 5000 give min 100 and max 5000.
        /// </summary>
        private void GetLargestAxisLimits(out double min, out double max)
        {
            min = 0;
            max = 1;

            foreach (var plot in _plots)
            {
                var signalXYPlots = plot.Plot.GetPlottables<Plottables.SignalXY>();
                var firstFoundPlot = signalXYPlots.FirstOrDefault();

                if (firstFoundPlot != null)
                {
                    AxisLimits axisLimits = firstFoundPlot.Data.GetAxisLimits();

                    if (axisLimits.XRange.Max > max)
                    {
                        max = axisLimits.XRange.Max;
                    }

                    if (axisLimits.XRange.Min > min)
                    {
                        min = axisLimits.XRange.Min;
                    }
                }
            }
        }

        /// <summary>
        /// Autoscales all charts, then shows the last PlotWidthMs of the longest trace, or 0 to
        /// PlotWidthMs when traces are shorter. Example: width 1000 and the longest trace ending at
        /// 5000 give 4000 to 5000 and slider value 4000. Needs PlotSlider to be set.
        /// </summary>
        private void ResetZoomAndSyncSlider(ScottPlot.IPlotControl obj)
        {
            this.DisableSlider = true;

            // 1) Autoscale
            foreach (ScottPlot.WPF.WpfPlot plot in this._plotMap.Values)
            {
                plot.Plot.Axes.AutoScale();
            }

            // 2) Get the max limits of the traces

            double xMinMax;
            double xMaxMax;

            this.GetLargestAxisLimits(out xMinMax, out xMaxMax);

            // 3) Set the axis limits on all plots.

            double newXMax;
            double newXMin;

            if (xMaxMax > this.PlotWidthMs)
            {
                // Show PlotWidthMs milliseconds of the trace
                newXMin = xMaxMax - this.PlotWidthMs;
                newXMax = xMaxMax;
            }
            else
            {
                newXMin = 0;
                newXMax = this.PlotWidthMs;
            }

            foreach (ScottPlot.WPF.WpfPlot plot in this._plotMap.Values)
            {
                // Detaching the handler while setting each chart keeps each change from being
                // copied to the others again, since every chart gets the same limits here anyway.
                plot.Plot.RenderManager.AxisLimitsChanged -= this.ApplyLayoutHandler;
                plot.Plot.Axes.SetLimitsX(newXMin, newXMax);
                plot.Plot.RenderManager.AxisLimitsChanged += this.ApplyLayoutHandler;
            }

            // Set the slider limits

            PlotSlider.Minimum = xMinMax;
            PlotSlider.Maximum = xMaxMax;
            PlotSlider.Value = newXMin;
            PlotSlider.Tag = false;

            // 4) Refresh the plots

            this.Refresh();

            this.DisableSlider = false;
        }

        

        /// <summary>
        /// Turns the point plus a 10 px margin into a coordinate rectangle and tests spans from
        /// last added to first, so the one drawn on top wins; returns null when none is hit.
        /// </summary>
        private AxisSpanUnderMouse GetSpanUnderMouse(Plot plot, float x, float y)
        {
            // Enlarge the rectangle by "padding" pixels on all sides.
            // This makes it easier for the user to hit the line.
            float padding = 10;
            CoordinateRect rect = plot.GetCoordinateRect(x, y, padding);

            // test each VALine to see if it is under the mouse.
            // We are iterating through them in reverse order
            // so the one on top responds to the mouse.

            foreach (Plottables.AxisSpan plottable in plot.GetPlottables<Plottables.AxisSpan>().Reverse())
            {
                AxisSpanUnderMouse asum = plottable.UnderMouse(rect);
                if (asum != null)
                {
                    return asum;
                }
            }

            return null;
        }

        /// <summary>
        /// Hides the visuals on every chart and returns true if any were visible.
        /// </summary>
        private bool HideAllTraceVisuals()
        {
            bool hideOccurred = false;

            foreach (PlotAttributes plot in this._plots)
            {
                if (plot.HideTraceVisuals())
                {
                    hideOccurred = true;
                }
            }

            return hideOccurred;
        }

        /// <summary>
        /// Does nothing while recording. With cursors shown, a held button drags the spans and a
        /// free mouse sets the pointer shape; without cursors it labels the closest trace point on
        /// the chart under the mouse.
        /// </summary>
        private void Plot_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_recording)
            {
                if (sender is ScottPlot.WPF.WpfPlot plot)
                {
                    //
                    // Handle the mouse cursor - i.e if it's over one of the plot's cursors, display
                    // the appropriate new mouse cursor and behaviours
                    //

                    Point pos = e.GetPosition(plot);
                    // WPF positions are in device-independent units; multiplying by DisplayScale
                    // gives the pixels ScottPlot works in.
                    Pixel pixel = new Pixel((float)pos.X * plot.DisplayScale, (float)pos.Y * plot.DisplayScale);

                    // Is there a cursor left?
                    if (_cursorsShown)
                    {
                        Coordinates mouseLoc = plot.Plot.GetCoordinates(pixel);

                        if (this._mouseDown)
                        {
                            bool foundDragging = false;
                            // We are dragging...

                            // find the VA line being dragged and move it

                            foreach (PlotAttributes plotAttributes in this._plots)
                            {
                                if (plotAttributes.SpanBeingDragged != null)
                                {
                                    // The position taken from the chart under the mouse moves the
                                    // span on every chart, so the cursors stay aligned.
                                    plotAttributes.SpanBeingDragged.DragTo(mouseLoc);
                                    foundDragging = true;
                                }
                            }

                            // When the press did not hit a span nothing else happens on this move,
                            // so neither the pointer shape nor the label is updated while the
                            // button is held.
                            if (foundDragging)
                            {
                                //
                                // Update 'LT' or 'LF' in the parameter file with the new cursor
                                // locations.
                                //

                                this.FireCursorUpdated();

                                this.Refresh();
                                return;
                            }
                        }
                        else
                        {
                            // We are hovering...

                            foreach (PlotAttributes plotAttributes in this._plots)
                            {
                                var under = GetSpanUnderMouse(plotAttributes.Plot, (float)mouseLoc.X, (float)mouseLoc.Y);

                                // Sets the pointer from what is under the mouse: sideways arrows
                                // for a span edge, four-way arrows for its body, the default
                                // pointer elsewhere.
                                if (plotAttributes.SpanBeingDragged != null)
                                {
                                    // Drag end

                                    if (under == null)
                                    {
                                        Mouse.OverrideCursor = null;
                                    }
                                    else if (under.IsResizingHorizontally)
                                    {
                                        Mouse.OverrideCursor = Cursors.SizeWE;
                                    }
                                    else if (under.IsResizingVertically)
                                    {
                                        Mouse.OverrideCursor = Cursors.SizeNS;
                                    }
                                    else if (under.IsMoving)
                                    {
                                        Mouse.OverrideCursor = Cursors.SizeAll;
                                    }
                                }
                                else
                                {
                                    // We are not dragging the cursor
                                    // Get the cursor under the mouse and see if we should use a DragLeft/DragRight
                                    var cursorUnderMouse = GetSpanUnderMouse(plot.Plot, pixel.X, pixel.Y);

                                    if (cursorUnderMouse == null)
                                    {
                                        Mouse.OverrideCursor = null;
                                    }
                                    else if (cursorUnderMouse.IsResizingHorizontally)
                                    {
                                        Mouse.OverrideCursor = Cursors.SizeWE;
                                    }
                                    else if (cursorUnderMouse.IsResizingVertically)
                                    {
                                        Mouse.OverrideCursor = Cursors.SizeNS;
                                    }
                                    else if (cursorUnderMouse.IsMoving)
                                    {
                                        Mouse.OverrideCursor = Cursors.SizeAll;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // There is no cursor. Go fetch a label now
                        foreach (PlotAttributes plotAttributes in this._plots)
                        {
                            // Only the chart under the mouse is labelled; the others keep their
                            // last state until a later move or HideAllTraceVisuals.
                            if (plotAttributes.Plot == plot.Plot)
                            {
                                if (plotAttributes.LabelClosestPoint(_seriesPlots, pixel, this._styler.CrosshairLabelColour))
                                {
                                    plot.Refresh();
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Restores the default pointer and hides any hover visuals when the mouse leaves a chart.
        /// </summary>
        private void PlotOnMouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = null;

            if (this.HideAllTraceVisuals())
            {
                this.Refresh();
            }
        }

        /// <summary>
        /// Clears drag state on every chart, not just the sender, because a drag sets it on all of
        /// them.
        /// </summary>
        private void Plot_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is ScottPlot.WPF.WpfPlot plot)
            {
                // Stop any dragging and re-enable the user interaction (mouse and keyboard) of the plot
                foreach (PlotAttributes plotAttributes in this._plots)
                {
                    if (plotAttributes.SpanBeingDragged != null)
                    {
                        plotAttributes.SpanBeingDragged = null;
                        plotAttributes.Plot.PlotControl.UserInputProcessor.Enable();
                    }
                }
            }

            _mouseDown = false;
        }

        /// <summary>
        /// A press on a span starts a drag on every chart, and user input is turned off so dragging
        /// does not also pan or zoom the chart.
        /// </summary>
        private void Plot_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is ScottPlot.WPF.WpfPlot plot)
            {
                //
                // If we're pressing down on a cursor then we're required to
                // drag the cursor when the mouse is moved, so do the required
                // things with the axis span, mouse cursors and disable mouse interactions
                //

                float mouseX = (float)e.GetPosition(plot).X * plot.DisplayScale;
                float mouseY = (float)e.GetPosition(plot).Y * plot.DisplayScale;
                AxisSpanUnderMouse under = GetSpanUnderMouse(plot.Plot, mouseX, mouseY);

                if (under != null)
                {
                    foreach (PlotAttributes plotAttributes in this._plots)
                    {
                        if (plotAttributes.Plot == plot.Plot)
                        {
                            plotAttributes.SpanBeingDragged = under;
                        }
                        else
                        {
                            // Another chart uses whatever span lies under the same pixel; if none
                            // is there its drag state is null and its span does not move.
                            plotAttributes.SpanBeingDragged = GetSpanUnderMouse(plotAttributes.Plot, mouseX, mouseY);
                        }

                        plotAttributes.Plot.PlotControl.UserInputProcessor.Disable(); // let the user drag the VA line without affecting the plot
                        plotAttributes.Plot.PlotControl.UserInputProcessor.Process(new ScottPlot.Interactivity.UserActions.LeftMouseUp(new Pixel()));
                    }

                    // Fires before any move, so listeners get the times at the start of the drag.
                    this.FireCursorUpdated();
                    this.Refresh();
                }
            }

            // Set even when no span was hit, which sends later moves into the drag branch of
            // Plot_MouseMove until release.
            _mouseDown = true;
        }
        

        /// <summary>
        /// Counts by the WPF control's Visibility, not by whether the chart has traces.
        /// </summary>
        public int NumberOfVisiblePlots
        {
            get
            {
                int visiblePlots = 0;
                foreach (var plot in this._plotMap.Values)
                {
                     if (plot.Visibility == Visibility.Visible)
                     {
                        visiblePlots++;
                     }
                }
                return visiblePlots;
            }
        }

        /// <summary>
        /// Scans from the last chart down to index 1 and returns the first with a visible Y axis,
        /// otherwise 0. Example: with four charts where only indexes 0 and 2 show axes, the result
        /// is 2.
        /// </summary>
        public int HighestOccupiedViewIndex
        {
            get
            {
                int highestViewIndex = 0;

                for (int i = _plots.Count - 1; i > 0; i--)
                {
                    if (_plots[i].YAxes.NumberOfVisibleAxes > 0)
                    {
                        highestViewIndex = i;
                        break;
                    }
                }

                return highestViewIndex;
            }
        }

        /// <summary>
        /// Shows the first numberOfVisiblePlots controls in the map's order and collapses the rest;
        /// zero or negative changes nothing. Cursors are removed and re-added at the same times so
        /// only charts that end up visible carry a span.
        /// </summary>
        public void MakePlotsVisible(int numberOfVisiblePlots)
        {
            // Layout
            if (numberOfVisiblePlots > 0)
            {
                // Read before RemoveCursors, which clears _cursorsShown.
                bool cursorsShown = this._cursorsShown;
                double x0Time = 0;
                double x1Time = 0;

                if (cursorsShown)
                {
                    this.GetCursorTimes(out x0Time, out x1Time);
                    this.RemoveCursors();
                }

                foreach (ScottPlot.WPF.WpfPlot plot in this._plotMap.Values)
                {
                    // Decremented per control, so once the count reaches zero every remaining
                    // control is collapsed.
                    if (numberOfVisiblePlots <= 0)
                    {
                        plot.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        plot.Visibility = Visibility.Visible;
                    }

                    numberOfVisiblePlots--;
                }

                if (cursorsShown)
                {
                    this.AddCursorsAtTimes(x0Time, x1Time);
                }
            }
        }

        public int NumberOfPossiblePlots
        {
            get { return this._plotMap.Count; }
        }

        /// <summary>
        /// Returns null for an index outside the registered charts.
        /// </summary>
        public Plot PlotAtIndex(int plotIndex)
        {
            if ((plotIndex >= 0) && (plotIndex < _plots.Count))
            {
                return _plots[plotIndex].Plot;
            }

            return null;
        }

        public YAxes YAxesForPlotAtIndex(int plotIndex)
        {
            if ((plotIndex >= 0) && (plotIndex < _plots.Count))
            {
                return _plots[plotIndex].YAxes;
            }

            return null;
        }

        /// <summary>
        /// Sets only the first chart; the others take the same limits through the axis-limits
        /// handler. Has no effect without charts.
        /// </summary>
        public void SetAxisLimitsX(double min, double max)
        {
            if (_plots.Count > 0)
            {
                _plots[0].Plot.Axes.SetLimitsX(min, max);
            }
        }


        /// <summary>
        /// Collapsed charts are skipped.
        /// </summary>
        public void Refresh()
        {
            foreach (ScottPlot.WPF.WpfPlot plot in this._plotMap.Values)
            {
                if (plot.Visibility == Visibility.Visible)
                {
                    plot.Refresh();
                }
            }
        }
    }
}
