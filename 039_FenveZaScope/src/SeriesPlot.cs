/*
 * Draws one SeriesData as a ScottPlot SignalXY line on one of the PlotManager's plots, with its
 * own y axis taken from that plot's pool of free axes. The plottable is only created the first
 * time Visible is set true while an axis is held. From then on, repeated UpdatePlot calls extend
 * MaxRenderIndex to the recorded points and, under AutoScale, rescale the axis at most every 250
 * ms with 5% padding. Delete removes the line and returns the axis to the pool, and
 * MoveToViewIndex uses it to rebuild on another plot while carrying the y range over.
 */
using ScottPlot;
using System;
using System.Collections.Generic;

namespace FenveZa.Scope
{

    public class StoppedRecordingEventArgs : EventArgs
    {
        public StopRecordingReason Reason { get; set; }
    }
    internal class SeriesPlot
    {
        private readonly SeriesData _seriesData;
        private readonly PlotManager _plots;
        private int _viewIndex;
        
        private ScottPlot.Plottables.SignalXY _plotXy;
        private ScottPlot.IAxis _yAxis;
        private Color _axisColour = Colors.Black;

        // Public:
        public SeriesPlot(PlotManager plots, int viewIndex, SeriesDataSet seriesDataSet, SeriesDataID seriesDataId, string title)
        {
            _plots = plots;
            // The view index is clamped into 0 to NumberOfPossiblePlots - 1; with four possible
            // plots, 7 becomes 3.
            if (viewIndex < 0)
            {
                viewIndex = 0;
            }
            if (viewIndex > (_plots.NumberOfPossiblePlots - 1))
            {
                viewIndex = _plots.NumberOfPossiblePlots - 1;
            }
            _viewIndex = viewIndex;
            _seriesData = seriesDataSet.GetSeries(seriesDataId);
            _title = title;
            
            // Starts hidden; nothing is drawn until Visible is set.
            _visible = false;
            _hidePlot = false;

            // Units and enum captions are read once from the ID and used by DisplayTitle and
            // DisplayStringForYValue.
            _units = seriesDataId.Units;
            _mnemonicCaptions = seriesDataId.EnumCaptions;

            // If no free y axis is left on this plot, _yAxis stays null and setting Visible never
            // creates the line.
            _axisColour = _plots.NextColour();
            AllocateYAxis();
        }

        /// <summary>
        /// A search distance of float.MaxValue lets any point count however far it is from xTime;
        /// 0.0 is returned when no real point comes back. The result depends on the plot's last
        /// render.
        /// </summary>
        private double GetYAtNearestX(Plot plot, double xTime)
        {
            Coordinates c = new Coordinates(xTime, 0);
            DataPoint pnt = _plotXy.GetNearestX(c, plot.LastRender, float.MaxValue);
            if (pnt.IsReal && !pnt.Equals(DataPoint.None))
            {
                return pnt.Y;
            }
            else
            {
                return 0.0;
            }
        }

        public ScottPlot.Plottables.SignalXY PlotXY
		{	
			get
			{
				return _plotXy;
			}
		}

        /// <summary>
        /// Both values are 0.0 until the line has been created.
        /// </summary>
        public void GetClosestYValuesToTimes(double x0Time, double x1Time, out double y0Value, out double y1Value)
        {
            if (_plotXy == null)
            {
                y0Value = 0.0;
                y1Value = 0.0;
                return;
            }
            Plot p = _plots.PlotAtIndex(_viewIndex);

            y0Value = GetYAtNearestX(p, x0Time);
            y1Value = GetYAtNearestX(p, x1Time);
        }

        /// <summary>
        /// The value is truncated to long to find a caption, so 2.7 looks up 2. A missing caption
        /// leaves s null or empty and falls back to the number with up to seven decimals; 2.5 with
        /// units "V" gives "2.5 V".
        /// </summary>
        public string DisplayStringForYValue(double value)
        {
            string s = "";
            if (_mnemonicCaptions != null && _mnemonicCaptions.Count > 0)
            {
                long i = (long)value;
                _mnemonicCaptions.TryGetValue(i, out s);
            }
            if (string.IsNullOrEmpty(s))
            {
                s = string.Format("{0:0.#######}", value);
            }
            
            if (!string.IsNullOrEmpty(_units))
            {
                s += " " + _units;
            }
            return s;
        }

        private void AllocateYAxis()
        {
                _yAxis = _plots.YAxesForPlotAtIndex(_viewIndex).NextFreeYAxis();

            AdjustYAxisForStacking();
        }

        /// <summary>
        /// Label font shrinks as more plots are visible: 1 gives 16, 2 gives 14, 3 gives 12, and
        /// any other count, including 0, gives 10.
        /// </summary>
        public void AdjustYAxisForStacking()
        {
            if (_yAxis != null)
            {
                int visiblePlotCount = _plots.NumberOfVisiblePlots;
                if (visiblePlotCount == 1) // full title of the plotted dataset
                {
                    _yAxis.Label.FontSize = 16;
                } else if (visiblePlotCount == 2) // full data against full units
                {
                    _yAxis.Label.FontSize = 14;
                } else if (visiblePlotCount == 3) // less full title against full data 
                {
                    _yAxis.Label.FontSize = 12;
                } else // More than three
                {
                    _yAxis.Label.FontSize = 10;
                }
            }
        }

        /// <summary>
        /// Title "Speed" with units "rpm" gives "Speed (rpm)". The label is blanked when
        /// PlotManager.ShowLabels is off.
        /// </summary>
        private void DisplayTitle()
        {
            if (_yAxis != null)
            {
                if (_plots.ShowLabels)
                {
                    string s = _title;
                    if (!string.IsNullOrEmpty(_units))
                    {
                        s += " (" + _units + ")";
                    }
                    _yAxis.Label.Text = s;
                }
                else
                {
                    _yAxis.Label.Text = "";
                }
            }
        }

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                DisplayTitle();
            }
        }


        private void SetFill(ScottPlot.Plottables.SignalXY plot)
        {
            // The served ScottPlot (5.1) SignalXY has no FillY/FillYColor: the trace is drawn unfilled.
        }

        private bool _fillPlot;
        /// <summary>
        /// The flag is stored and SetFill is called, but SetFill draws nothing.
        /// </summary>
        public bool FillPlot
        {
            get
            {
                return _fillPlot;
            }
            set
            {
                _fillPlot = value;
                if (_plotXy != null)
                {
                    SetFill(_plotXy);
                }
            }
            
        }

        /// <summary>
        /// The assigned value is not stored; the label follows PlotManager.ShowLabels when this is
        /// set.
        /// </summary>
        public bool ShowLabels
        {
            set
            {
                DisplayTitle();
            }
        }

        /// <summary>
        /// Hiding first hides both line and axis. Nulling both afterwards means a later Visible =
        /// true needs a new axis from AllocateYAxis before it can build a line again.
        /// </summary>
        public void Delete()
        {
            Visible = false;
            Plot plot = _plots.PlotAtIndex(_viewIndex);
            if (plot != null && _plotXy != null)
            {
                plot.Remove(_plotXy);
            }
            if (_yAxis != null)
            {
                _plots.YAxesForPlotAtIndex(_viewIndex).FreeYAxis(_yAxis);
            }
            _plotXy = null;
            _yAxis = null;
        }

        public ScottPlot.IAxis YAxis
        {
            get
            {
                return _yAxis;
            }
        }

        public Color SeriesColor {
            get
            {
                return _axisColour;
            }
            set
            {
                _axisColour = value;
                if (_plotXy != null)
                {
                    _plotXy.Color = _axisColour;
                    SetFill(_plotXy);
                }
                if (_yAxis != null)
                {
                    _yAxis.Label.ForeColor = _axisColour;
					_yAxis.FrameLineStyle.Color = _axisColour;
                    _yAxis.TickLabelStyle.ForeColor = _axisColour;
                }
            }
        }

        public int GetViewIndex()
        {
            return _viewIndex;
        }

        /// <summary>
        /// The range is read before Delete because Delete nulls the axis, and SetYAxisScale
        /// restores it only when AutoScale is off. Only negative indices are clamped here, unlike
        /// in the constructor.
        /// </summary>
        public void MoveToViewIndex(int viewIndex, bool makeVisible)
        {
            GetYAxisScale(out double min, out double max);
            Delete();
            if (viewIndex < 0)
            {
                viewIndex = 0;
            }
            _viewIndex = viewIndex;
            AllocateYAxis();
            Visible = makeVisible;
            SetYAxisScale(min, max);
        }

        /// <summary>
        /// Hides the line while keeping its axis; if the line isn't shown yet, Visible applies the
        /// flag when it is.
        /// </summary>
        public bool HidePlot
        {
            set
            {
                _hidePlot = value;
                if (Visible && _plotXy != null)
                {
                    _plotXy.IsVisible = !_hidePlot;
                }
            }
        }

        private bool _autoScale = true;
        public bool AutoScale
        {
            get
            {
                return _autoScale;
            }
            set
            {
                _autoScale = value;
            }
        }

        private float _lineWidth = 1.0f;
        public void SetLineWidth(float width)
        {
            _lineWidth = width;
            if (_plotXy != null)
            {
                _plotXy.LineWidth = width;
            }
        }

        public float GetLineWidth()
        {
            return _lineWidth;
        }

        /// <summary>
        /// Ignored while AutoScale is on, since UpdatePlot would overwrite the range.
        /// </summary>
        public void SetYAxisScale(double min, double max)
        {
            if (!AutoScale && _yAxis != null)
            {
                _yAxis.Min = min;
                _yAxis.Max = max;
            }
        }

        public void GetYAxisScale(out double min, out double max)
        {
            if (_yAxis != null)
            {
                min = _yAxis.Min;
                max = _yAxis.Max;
            }
            else
            {
                // Matches the range a newly created line starts with.
                min = 0.0;
                max = 10.0;
            }
        }

        private bool _visible;
        private bool _hidePlot;
        private string _title;
        private string _units = "";
        private Dictionary<long, string> _mnemonicCaptions = new Dictionary<long, string>();
        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;
                var plot = _plots.PlotAtIndex(_viewIndex);
                if (plot != null)
                {
                    if (_visible)
                    {
                        if (_plotXy == null && _yAxis != null)
                        {
                            // The line is built over the series' arrays, and MaxRenderIndex limits
                            // drawing to the points recorded so far.
                            double[] xs = _seriesData.XValues;
                            double[] ys = _seriesData.YValues;
                            _plotXy = plot.Add.SignalXY(xs, ys);
                            // With 0 or 1 recorded points idx would be 0 or less, so it is raised
                            // to 1.
                            int idx = _seriesData.NumPoints - 1;
                            if (idx <= 0)
                            {
                                idx = 1; // We'll need at least two points to be plotted
                            }
                            _plotXy.MaxRenderIndex = idx;
                            _plotXy.MarkerShape = MarkerShape.None;
                            _plotXy.MarkerSize = 0;
                            // This cast assumes the axis taken from NextFreeYAxis is a y axis. The
                            // plottable is only created when a free axis was available.
                            _plotXy.Axes.YAxis = (IYAxis)_yAxis;
                            _plotXy.Axes.XAxis = plot.Axes.Bottom;
                            _plotXy.LineWidth = _lineWidth;
                            _yAxis.Min = 0.0;
                            _yAxis.Max = 10.0;
                            // Reassigning the stored colour pushes it onto the new line and axis.
                            this.SeriesColor = _axisColour;
                            SetFill(_plotXy);
                        }
                        DisplayTitle();
                    }
                    
                    if (_yAxis != null)
                    {
                        _yAxis.IsVisible = _visible;
                    }
                    if (_plotXy != null)
                    {
                        if (!_visible)
                        {
                            _plotXy.IsVisible = false;
                        }
                        else
                        {
                            _plotXy.IsVisible = !_hidePlot;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A 5% padding of the range: min 0 and max 100 give -5 and 105. When min equals max, 5% of
        /// its size is used instead, so 20 gives 19 to 21; 0 gives 0 to 0, which UpdatePlot widens
        /// to -1 to 1.
        /// </summary>
        private static double MinAxisPadder(double min, double max)
        {
            if (max == min)
            {
                return min - (Math.Abs(min) * 5.0 / 100.0); // 5% padding.
            }
            return min - (((max - min) * 5) / 100); // 5% padding.
        }
        private static double MaxAxisPadder(double min, double max)
        {
            if (max == min)
            {
                return max + (Math.Abs(max) * 5.0 / 100.0); // 5% padding.
            }
            return max + (((max - min) * 5) / 100); // 5% padding.
        }

        /// <summary>
        /// Throttle for auto-scaling, so a call every tick rescales at most four times a second
        /// unless forced.
        /// </summary>
        private DateTime _lastYAxisScaleTime = DateTime.Now;

        // Return the X value
        public double UpdatePlot(bool forceRefresh = false)
        {
            // Returns the series' MinX, or -1.0 when the plot is hidden or has no points.
            double pointPosition;
            pointPosition = -1.0;
            
            if (_visible && _seriesData.NumPoints > 0)
            {
                if ((_plotXy != null) && ((_seriesData.NumPoints - 1) != _plotXy.MaxRenderIndex))
                {
                    _plotXy.MaxRenderIndex = _seriesData.NumPoints - 1;
                }
                pointPosition = _seriesData.MinX;
                if (AutoScale)
                {
                    if (forceRefresh || ((DateTime.Now - _lastYAxisScaleTime) > TimeSpan.FromSeconds(0.250)))
                    {
                        _lastYAxisScaleTime = DateTime.Now;
                        // Rescales only when YAxisRange returns true or a refresh is forced.
                        if (_seriesData.YAxisRange(out double min, out double max) || forceRefresh)
                        {
                            if (_plots.PlotAtIndex(_viewIndex) != null && _yAxis != null)
                            {
                                double minRange = MinAxisPadder(min, max);
                                double maxRange = MaxAxisPadder(min, max);
                                if (maxRange == 0.0 && minRange == 0.0)
                                {
                                    maxRange = 1.0;
                                    minRange = -1.0;
                                }
                                // The axis is written only when the range actually changed.
                                if ((_yAxis.Min != minRange) || (_yAxis.Max != maxRange))
                                {
                                    _yAxis.Min = minRange;
                                    _yAxis.Max = maxRange;
                                }
                            }
                        }
                    }
                }
            }
            return pointPosition;
        }

        /// <summary>
        /// Unlike UpdatePlot, returns MinX whether or not the plot is visible.
        /// </summary>
        public double EarliestDataPoint()
        {
            return _seriesData.MinX;
        }
    }
}
