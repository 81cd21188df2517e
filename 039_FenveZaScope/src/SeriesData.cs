/*
 * Stores and displays scope series. SeriesData keeps each series' samples in two DataBank buffers:
 * new points go only to the bank chosen by RecordInPrimaryBank, while every read (XValues,
 * NumPoints, ScopeTraceData, YAxisRange) uses the primary bank. Switching that flag copies the
 * previously recording bank into the newly chosen one. Each DataBank applies bit extraction,
 * scaling and offset to incoming Y values, slides old samples out once it is full, and tracks a Y
 * range. A math-series bank instead feeds a MathSeries and stores its output. SeriesPlots maps
 * series IDs to SeriesPlot objects on a PlotManager and collects cursor readings into
 * CursorDataValues.
 */
using ScottPlot.Plottables;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.Scope
{
    // a structure to represent a specific addressed data item within a list frame's IO data
    public abstract class SeriesAddress
    {
        /// <summary>
        /// Forces every concrete subclass to supply its own Equals and GetHashCode.
        /// </summary>
        public abstract override int GetHashCode();
        public abstract override bool Equals(Object obj);
    }

    /// <summary>
    /// A snapshot of the two cursor times and one reading per series, built by
    /// SeriesPlots.GetCursorDataValues.
    /// </summary>
    public class CursorDataValues
    {
        public double X0Time { get; set; }
        public double X1Time { get; set; }

        public List<CursorDataValue> Values { get; private set;}

        public CursorDataValues()
        {
            X0Time = 0;
            X1Time = 0;
            Values = new List<CursorDataValue>();
        }

        /// <summary>
        /// Two snapshots match only when they have the same number of readings, equal readings at
        /// each index, and the same two cursor times. Order matters, and readings are compared with
        /// CursorDataValue.Equals on the ID and both values. A null argument or a null list returns
        /// false.
        /// </summary>
        public bool ValuesMatch(CursorDataValues values)
        {
            if (values == null || values.Values == null || values.Values.Count != Values.Count)
                return false;
            for (var i= 0;  i < values.Values.Count; i++)
            {
                if (!values.Values[i].Equals(Values[i]))
                    return false;
            }
            if (values.X1Time != X1Time || values.X0Time != X0Time)
                return false;
            return true;
        }
    }

    // a class to handle the series data for graphing
    public class SeriesData
    {
        /// <summary>
        /// Upper bound on points per bank; the constructor clamps any larger request down to this.
        /// </summary>
        private const int NUM_POINTS_TO_STORE = 10000000;

        // ReSharper disable once InconsistentNaming
        DataBank _dataBankPrimary;
        // ReSharper disable once InconsistentNaming
        DataBank _dataBankSecondary;
        private SeriesDataID _seriesDataID;
        /// <summary>
        /// Chooses which bank receives new data. Only a real change of value acts: the bank being
        /// switched to is overwritten with a copy of the bank it replaces, so recording continues
        /// from the same points. While the flag is false, new data lands in the secondary bank and
        /// readers of the primary bank see its contents unchanged by recording.
        /// </summary>
        public bool RecordInPrimaryBank
        {
            get => _recordInPrimaryBank;

            set
            {
                if (value != _recordInPrimaryBank)
                {
                    _recordInPrimaryBank = value;
                    if (_recordInPrimaryBank == true)
                        _dataBankPrimary.CopyFrom(_dataBankSecondary);
                    else
                        _dataBankSecondary.CopyFrom(_dataBankPrimary);
                }
            }
        }

        /// <summary>
        /// Empties both banks and returns to recording in the primary bank, without the copy the
        /// setter would make. The arrays are kept; only counts and Y-range state are cleared.
        /// </summary>
        public void Reset()
        {
            _dataBankPrimary.Reset();
            _dataBankSecondary.Reset();
            _recordInPrimaryBank = true;
        }

        /// <summary>
        /// A factor of 1 or 0 leaves stored values unscaled in DataBank.ProcessData.
        /// </summary>
        private decimal _scalingFactor = Decimal.One;
        private bool _recordInPrimaryBank = true;
        /// <summary>
        /// Both banks get the same clamped capacity; DataBank raises it to at least 1000 and may
        /// shrink it if allocation throws.
        /// </summary>
        public SeriesData(SeriesDataID seriesDataID, int numValues)
        {
            if (numValues > NUM_POINTS_TO_STORE) numValues = NUM_POINTS_TO_STORE;

            _seriesDataID = seriesDataID;
            _dataBankPrimary = new DataBank(seriesDataID, numValues);
            _dataBankSecondary = new DataBank(seriesDataID, numValues);
            _recordInPrimaryBank = true;
        }

        /// <summary>
        /// These are the bank's full buffers, not trimmed; only the first NumPoints entries hold
        /// data.
        /// </summary>
        public Double[] XValues { get { return _dataBankPrimary.XValues; } }
        public Double[] YValues { get { return _dataBankPrimary.YValues; } }
        /// <summary>
        /// Returns copies of the first NumPoints values of the primary bank, so later recording
        /// does not change the returned arrays.
        /// </summary>
        public ScopeTraceData ScopeTraceData
        {
            get
            {
                var traceData = new ScopeTraceData();
                var numPoints = this.NumPoints;
                traceData.Xs = new double[numPoints];
                traceData.Ys = new double[numPoints];
                Array.Copy(_dataBankPrimary.XValues, traceData.Xs, numPoints);
                Array.Copy(_dataBankPrimary.YValues, traceData.Ys, numPoints);
                return traceData;
            }
            set
            {
                
            }
        }

        public int NumPoints { get { return _dataBankPrimary.NumPoints; } }
        /// <summary>
        /// The primary bank's first buffer slot, which holds the oldest kept sample once data is
        /// stored.
        /// </summary>
        public double MinX { get { return _dataBankPrimary.MinX; } }

        /// <summary>
        /// Reports the primary bank's range and clears its changed flag, so a second call returns
        /// false until new data moves the range.
        /// </summary>
        public bool YAxisRange(out double min, out double max) { return _dataBankPrimary.YAxisRange(out min, out max); }

        private double _yAxisOffset = 0;
        public double YAxisOffset { get => _yAxisOffset; set => _yAxisOffset = value; }
        public decimal ScalingFactor { get => _scalingFactor; set => _scalingFactor = value; }

        /// <summary>
        /// Only the primary bank's range is cleared and flagged as changed; YAxisRange still
        /// returns false until new points set both ends again.
        /// </summary>
        public void ResetYAxisScaling()
        {
            _dataBankPrimary.ResetYAxisScaling();
        }

        // Add a point at the given time and value this series represents
        public bool AddPointRange(SeriesDataID seriesDataID, IEnumerable<double> xs, IEnumerable<double> ys)
        {
            // Points go to whichever bank is recording, with the current scale factor and offset
            // applied at store time. Changing ScalingFactor or YAxisOffset later therefore does
            // not alter points already stored.
            if (_recordInPrimaryBank == true)
                return _dataBankPrimary.AddPointRange(seriesDataID, xs, ys, _scalingFactor, _yAxisOffset);
            else
                return _dataBankSecondary.AddPointRange(seriesDataID, xs, ys, _scalingFactor, _yAxisOffset);
        }

        /// <summary>
        /// Replaces the recording bank's contents with raw trace data: the bank is reset first, and
        /// values are stored without bit extraction, scaling or offset. Returns the last X value
        /// when the data was accepted, otherwise 0; for example, Xs {0.5, 1.0, 1.5} gives 1.5. A
        /// null traceData leaves the bank empty and returns 0.
        /// </summary>
        public double SetScopeTraceData(SeriesDataID seriesDataID, ScopeTraceData traceData)
        {
            var result = 0.0;
            var set = false;
            if (_recordInPrimaryBank == true)
            {
                _dataBankPrimary.Reset();
                if (traceData != null)
                    set = _dataBankPrimary.SetTraceData(seriesDataID, traceData.Xs, traceData.Ys);
            }
            else
            {
                _dataBankSecondary.Reset();
                if (traceData != null)
                    set = _dataBankSecondary.SetTraceData(seriesDataID, traceData.Xs, traceData.Ys);
            }

            if (set)
            {
                if (traceData.Xs != null && traceData.Xs.Count() > 0)
                    result = traceData.Xs[traceData.Xs.Count() - 1];
            }
            return result;
        }

        //Calculate any points on the math expression, return true if this series is a math series
        public bool ProcessMathSeriesData()
        {
            // Only a bank built for an IMathSeriesDataID returns true; any computed points land in
            // the recording bank.
            if (_recordInPrimaryBank == true)
                return _dataBankPrimary.ProcessMathSeriesData(_yAxisOffset, _scalingFactor);
            else
                return _dataBankSecondary.ProcessMathSeriesData(_yAxisOffset, _scalingFactor);
        }

        /// <summary>
        /// One buffer of X/Y samples for a series, with a running Y min and max. Points fill the
        /// arrays from index 0; once the arrays are full, older samples are shifted out so the
        /// buffer keeps the latest Length points.
        /// </summary>
        private class DataBank
        {
            private double[] _yValues;
            private double[] _xValues;
            private double _yAxisMin;
            private double _yAxisMax;
            private bool _yAxisMinSet;
            private bool _yAxisMaxSet;
            /// <summary>
            /// Set whenever the min or max moves or the range is reset, and cleared by each
            /// YAxisRange call.
            /// </summary>
            private bool _yAxisRangeChanged;
            private int _numPoints;
            private readonly SeriesDataID _seriesDataID;
            /// <summary>
            /// The operand series of a math series; incoming points whose ID equals one of these
            /// are routed into MathSeries.
            /// </summary>
            private SeriesDataID _seriesLeft;
            private SeriesDataID _seriesRight;

            /// <summary>
            /// Finds the index of x, or of the last element below it, within the first length
            /// entries, which must be sorted ascending and number at least 1. Values at or past
            /// either end clamp to that end. For example, with arr {1,3,5}: x=4 gives 1, x=9 gives
            /// 2 and x=0 gives 0.
            /// </summary>
            private static int BinarySearch(double[] arr, int length, double x)
            {
                var l = 0;
                var r = length - 1;
                if (x >= arr[r]) return r;
                if (x <= arr[l]) return l;
                while (l <= r)
                {
                    var m = l + (r - l) / 2;
                    // Check if x is present at mid 
                    if (arr[m] == x) return m;
                    if (m < length && arr[m] < x && arr[m + 1] > x) return m;
                    // If x greater, ignore left half 
                    if (arr[m] < x) l = m + 1;
                    // If x is smaller, ignore right half 
                    else r = m - 1;
                }
                // if we reach here, then element was 
                // not present 
                return -1;
            }

            // ReSharper disable once ArrangeTypeMemberModifiers
            // ReSharper disable once RedundantDefaultMemberInitializer
            private MathSeries _mathSeries = new MathSeries();

            // Create a data bank to store the data for this series
            public DataBank(SeriesDataID seriesDataID, int numPointsToAllocate)
            {
                _seriesDataID = seriesDataID;
                // For a math series, the operator and the first data ID of each operand series are
                // captured now. An operand that is null or has no IDs stays null, so no incoming
                // points are routed to that side.
                if (_seriesDataID is IMathSeriesDataID)
                {
                    _mathSeries.Operator = (_seriesDataID as IMathSeriesDataID).Operator;

                    if ((_seriesDataID as IMathSeriesDataID).SeriesLeft == null)
                        _seriesLeft = null;
                    else
                    {
                        var leftIds = (_seriesDataID as IMathSeriesDataID).SeriesLeft.GetSeriesValuesForData();
                        if (leftIds.Count > 0)
                            _seriesLeft = leftIds.First();
                        else
                            _seriesLeft = null;
                    }

                    if ((_seriesDataID as IMathSeriesDataID).SeriesRight == null)
                        _seriesRight = null;
                    else
                    {
                        var rightIds = (_seriesDataID as IMathSeriesDataID).SeriesRight.GetSeriesValuesForData();
                        if (rightIds.Count > 0)
                            _seriesRight = rightIds.First();
                        else
                            _seriesRight = null;
                    }
                }
                // Reduce memory issues by only allocating more as required, and if not enough try allocating a smaller bank;
                if (numPointsToAllocate < 1000) numPointsToAllocate = 1000;
                // If either allocation throws, the loop retries with a tenth of the size and stops
                // trying once the size is 10 or below; a starting size of 1000 therefore tries
                // 1000 and then 100.
                while (numPointsToAllocate > 10)
                {
                    try
                    {
                        _xValues = new double[numPointsToAllocate];
                        _yValues = new double[numPointsToAllocate];
                        // successful allocation so break out of allocation loop
                        break;
                    }
                    catch (Exception)
                    {
                        numPointsToAllocate /= 10;
                    }
                }

                _yAxisMin = 0;
                _yAxisMax = 0;
                _yAxisMinSet = false;
                _yAxisMaxSet = false;
                _yAxisRangeChanged = false;
                _numPoints = 0;
            }

            /// <summary>
            /// Clears the count and range but keeps the arrays and their old contents, which go
            /// unread while NumPoints is 0. The math series state is left as it is.
            /// </summary>
            public void Reset()
            {
                _yAxisMin = 0;
                _yAxisMax = 0;
                _yAxisMinSet = false;
                _yAxisMaxSet = false;
                _yAxisRangeChanged = false;
                _numPoints = 0;
            }

            /// <summary>
            /// Forgets the range but flags it as changed, so the next stored points set a fresh min
            /// and max, and YAxisRange reports them once both ends are set.
            /// </summary>
            public void ResetYAxisScaling()
            {
                _yAxisMax = 0;
                _yAxisMin = 0;
                _yAxisMinSet = false;
                _yAxisMaxSet = false;
                _yAxisRangeChanged = true;
            }

            /// <summary>
            /// Makes this bank a copy of another: range state, count, math series state and the
            /// first NumPoints samples. The arrays are reallocated only when the lengths differ, so
            /// after a copy both banks have the same capacity.
            /// </summary>
            public void CopyFrom(DataBank bank)
            {
                _yAxisMin = bank._yAxisMin;
                _yAxisMax = bank._yAxisMax;
                _yAxisMinSet = bank._yAxisMinSet;
                _yAxisMaxSet = bank._yAxisMaxSet;
                _yAxisRangeChanged = bank._yAxisRangeChanged;
                _numPoints = bank._numPoints;
                _mathSeries.Clear();
                bank._mathSeries.CopyTo(_mathSeries);
                if (_xValues.Length != bank._xValues.Length)
                {
                    _xValues = new double[bank._xValues.Length];
                    _yValues = new double[bank._yValues.Length];
                }
                Array.Copy(bank._xValues, _xValues, bank._numPoints);
                Array.Copy(bank._yValues, _yValues, bank._numPoints);
            }

            public Double[] XValues { get { return _xValues; } }
            public Double[] YValues { get { return _yValues; } }
            public int NumPoints { get { return _numPoints; } }
            public double MinX { get { return _xValues != null && _xValues.Length > 0 ? _xValues[0] : 0; } }

            // axis methods (stateful - reporting axis adjustments once since last call)
            public bool YAxisRange(out double min, out double max)
            {
                // The result is true only when the range changed since the last call and both ends
                // are known; the changed flag is cleared either way.
                min = _yAxisMin;
                max = _yAxisMax;
                var rc = _yAxisRangeChanged && _yAxisMinSet && _yAxisMaxSet;
                _yAxisRangeChanged = false;
                return rc;
            }

            // Get the index of a value closest to a specific time
            private int IndexOfValueAtTime(double time)
            {
                // Returns 0 for an empty bank instead of searching.
                var index = 0;
                if (_numPoints > 0)
                    index = BinarySearch(_xValues, _numPoints, time);
                return index;
            }
            /// <summary>
            /// When the series ID selects a bit (SpecificBit 0 or more), the value is truncated to
            /// an unsigned integer and replaced by that bit, 0 or 1. For example, value 6 (binary
            /// 110) gives 1 with SpecificBit 1 and 0 with SpecificBit 0.
            /// </summary>
            private void ExtractBit(ref double value)
            {
                if (_seriesDataID.SpecificBit > -1)
                {
                    uint bits = (uint)value;
                    bits &= (uint)(1 << _seriesDataID.SpecificBit);
                    bits >>= _seriesDataID.SpecificBit;
                    value = bits;
                }
            }

            /// <summary>
            /// Accepts the batch only if the X and Y counts match and fit in the buffer; otherwise
            /// it returns false without changing anything. A batch exactly the buffer's size
            /// replaces everything, and a smaller one is appended. Each Y goes through optional bit
            /// extraction, then scaling, then the offset, and updates the running min and max.
            /// </summary>
            private bool ProcessData(IEnumerable<double> xs, IEnumerable<double> ys, double yAxisOffset, decimal scalingFactor, bool ignoreBitOffset)
            {
                var result = false;
                if (xs.Count() == ys.Count() && xs.Count() <= _xValues.Count())
                {
                    if (xs.Count() == _xValues.Count())
                    {
                        //if the collection size is the same as the currently recorded data points then replace all values and reset the number of points
                        var index = 0;
                        foreach (double xVal in xs)
                        {
                            _xValues[index] = xVal;
                            index += 1;
                        }

                        index = 0;
                        foreach (double yVal in ys)
                        {
                            double convertedY = yVal;
                            if (!ignoreBitOffset)
                                ExtractBit(ref convertedY);
                            // Scaling uses decimal multiplication and comes before the offset. For
                            // example, y=2 with factor 0.5 and offset 10 stores 11.
                            if (scalingFactor != 0 && scalingFactor != Decimal.One)
                                convertedY = (Double)((decimal)convertedY * scalingFactor);
                            convertedY += yAxisOffset;
                            _yValues[index] = convertedY;
                            index += 1;
                            if (!_yAxisMinSet || convertedY < _yAxisMin)
                            {
                                _yAxisMin = convertedY;
                                _yAxisMinSet = true;
                                _yAxisRangeChanged = true;
                            }
                            if (!_yAxisMaxSet || convertedY > _yAxisMax)
                            {
                                _yAxisMax = convertedY;
                                _yAxisMaxSet = true;
                                _yAxisRangeChanged = true;
                            }
                        }
                        // The count becomes the full capacity, replacing any earlier count.
                        _numPoints = _xValues.Length;
                    }
                    else
                    {
                        //else store data after the current end of wherever data is currently stored

                        int startIndex;
                        var pad = _xValues.Length;

                        // When the batch would reach or pass the end, the stored entries are
                        // shifted left by gap so the new batch fits exactly at the end. For
                        // example, with capacity 1000, 900 stored and 200 incoming, gap is 100:
                        // samples 100..899 end up at 0..799, the new points fill 800..999, and the
                        // count becomes 1000.
                        if (_numPoints + xs.Count() >= _xValues.Length)
                        {
                            //Perform a copy of the local buffer
                            //have to copy over data effectively creating two copy operations

                            int gap = xs.Count() + _numPoints - _xValues.Length;
                            Array.Copy(_xValues, gap, _xValues, 0, pad - gap);
                            Array.Copy(_yValues, gap, _yValues, 0, pad - gap);

                            startIndex = _xValues.Length - xs.Count();
                            _numPoints = _xValues.Length;
                        }
                        else
                        {
                            // Otherwise the batch goes straight after the last stored point.
                            startIndex = _numPoints;
                            _numPoints += xs.Count();
                        }

                        var index = 0;
                        foreach (double xVal in xs)
                        {
                            _xValues[startIndex + index] = xVal;
                            index += 1;
                        }

                        index = 0;
                        foreach (double yVal in ys)
                        {
                            double convertedY = yVal;
                            if (!ignoreBitOffset)
                                ExtractBit(ref convertedY);
                            if (scalingFactor != 0 && scalingFactor != Decimal.One)
                                convertedY = (Double)((decimal)convertedY * scalingFactor);
                            convertedY += yAxisOffset;
                            _yValues[startIndex + index] = convertedY;
                            index += 1;
                            if (!_yAxisMinSet || convertedY < _yAxisMin)
                            {
                                _yAxisMin = convertedY;
                                _yAxisMinSet = true;
                                _yAxisRangeChanged = true;
                            }
                            if (!_yAxisMaxSet || convertedY > _yAxisMax)
                            {
                                _yAxisMax = convertedY;
                                _yAxisMaxSet = true;
                                _yAxisRangeChanged = true;
                            }
                        }
                    }
                    result = true;
                }

                return result;
            }

            //Process any data points read, returns true if this bank holds a math series
            public bool ProcessMathSeriesData(double yAxisOffset, decimal scalingFactor)
            {
                IEnumerable<double> newXs = null;
                IEnumerable<double> newYs = null;
                bool set = false;
                bool clear = false;
                var result = false;
                // MathSeries first combines its buffered operand points. Any output is then stored
                // through the normal path with bit extraction, scaling and offset, after which
                // MathSeries' output points are cleared. The method returns true for any math
                // series, whether or not new points came out.
                if (_seriesDataID is IMathSeriesDataID)
                {
                    _mathSeries.ProcessDataPoints();
                    if (_mathSeries.GetDataPoints(out newXs, out newYs))
                    {
                        clear = true;
                        set = true;
                    }
                    result = true;
                }
                if (set) ProcessData(newXs, newYs, yAxisOffset, scalingFactor, false);
                if (clear) _mathSeries.ClearDataPoints();
                return result;
            }
            /// <summary>
            /// Stores raw values: offset 0, factor 1 and ignoreBitOffset true, so neither scaling
            /// nor bit extraction is applied.
            /// </summary>
            public bool SetTraceData(SeriesDataID seriesDataID, IEnumerable<double> xs, IEnumerable<double> ys)
            {
                return ProcessData(xs, ys, 0, Decimal.One, true);
            }

            public bool AddPointRange(SeriesDataID seriesDataID, IEnumerable<double> xs, IEnumerable<double> ys, decimal scalingFactor, double yAxisOffset)
            {
                var result = false;
                
                // A math bank never stores incoming points directly. Points whose ID equals the
                // left or right operand feed MathSeries, any others are dropped, and the result is
                // true in every case. Other banks store the points and return ProcessData's
                // result.
                if (_seriesDataID is IMathSeriesDataID)
                {
                    if (seriesDataID.Equals(_seriesLeft))
                        _mathSeries.AddPointRangeL(xs, ys);
                    else if (seriesDataID.Equals(_seriesRight))
                        _mathSeries.AddPointRangeR(xs, ys);
                    result = true;
                }
                else
                {
                    result = ProcessData(xs, ys, yAxisOffset, scalingFactor, false);
                }

                return result;
            }
        }
    }

    /// <summary>
    /// One series' readings at the two cursor times, plus the display strings, colour and name used
    /// to show them.
    /// </summary>
    public class CursorDataValue
    {
        public SeriesDataID DataID { get; set; }
        public double X0Value { get; set; }
        public string X0DisplayValue { get; set; }
        public double X1Value { get; set; }
        public string X1DisplayValue { get; set; }
        public System.Drawing.Color SeriesColor { get; set; }
        public string Name { get; set; }

        public CursorDataValue()
        {
            X0Value = 0;
            X1Value = 0;
            X0DisplayValue = "";
            X1DisplayValue = "";
            SeriesColor = System.Drawing.Color.Black;
            Name = "";
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Equality looks only at DataID and the two numeric values; display strings, colour and
        /// name are ignored, so a series renamed between snapshots still matches.
        /// </summary>
        public override bool Equals(object obj)
        {
            var value = obj as CursorDataValue;
            return value != null && DataID.Equals(value.DataID) && X0Value == value.X0Value && X1Value == value.X1Value;
        }
    }

    // a class to handle the series data for graphing
    public class SeriesPlots
    {
        /// <summary>
        /// Shared with every SeriesPlot created here.
        /// </summary>
        private readonly PlotManager _plots;
        /// <summary>
        /// One SeriesPlot per series ID. The per-series setters below do nothing for an unknown ID,
        /// and the getters return a default.
        /// </summary>
        private readonly Dictionary<SeriesDataID, SeriesPlot> _yAxes;

        public SeriesPlots(PlotManager plots)
        {
            _plots = plots;
            _yAxes = new Dictionary<SeriesDataID, SeriesPlot>();
        }

        /// <summary>
        /// Reads both cursor times from the PlotManager, then asks each series' plot for its Y
        /// values closest to those times and formats them. Readings follow the dictionary's
        /// enumeration order, which ValuesMatch relies on when comparing snapshots.
        /// </summary>
        public CursorDataValues GetCursorDataValues()
        {
            var values = new CursorDataValues();
            _plots.GetCursorTimes(out double time0, out double time1);

            values.X0Time = time0;
            values.X1Time = time1;

            foreach (var id in _yAxes.Keys)
            {
                var plot = _yAxes[id];
                plot.GetClosestYValuesToTimes(time0, time1, out double value0, out double value1);
                values.Values.Add(new CursorDataValue
                {
                    DataID = id,
                    X0Value = value0,
                    X0DisplayValue = DisplayStringForYValue(id, value0),
                    X1Value = value1,
                    X1DisplayValue = DisplayStringForYValue(id, value1),
                    SeriesColor = ScottPlot.Color.ToColor(plot.SeriesColor),
                    Name = plot.Title
                });
            }

            return values;
        }

        public void SetSeriesTitle(SeriesDataID seriesDataID, string title)
        {
            if (_yAxes.Keys.Contains(seriesDataID))
                _yAxes[seriesDataID].Title = title;
        }

        public string GetSeriesTitle(SeriesDataID seriesDataID)
        {
            var title = "";
            if (_yAxes.Keys.Contains(seriesDataID))
                title = _yAxes[seriesDataID].Title;
            return title;
        }

        /// <summary>
        /// Searches linearly for the series whose plot is this exact SignalXY instance; returns
        /// null when no series owns it.
        /// </summary>
        public SeriesDataID GetSeriesDataIDForPlot(SignalXY signalXY)
        {
            foreach (var id in _yAxes.Keys)
            {
                if (_yAxes[id].PlotXY == signalXY)
                    return id;
            }
            return null;
        }

        /// <summary>
        /// Falls back to up to seven decimal places, with trailing zeros dropped, when the series
        /// is unknown or its plot gives no text. For example, 2.5 becomes "2.5" and 1/3 becomes
        /// "0.3333333".
        /// </summary>
        public string DisplayStringForYValue(SeriesDataID seriesDataID, double value)
        {
            var displayString = "";
            if (_yAxes.Keys.Contains(seriesDataID))
                displayString = _yAxes[seriesDataID].DisplayStringForYValue(value);
            if (string.IsNullOrEmpty(displayString))
                displayString = string.Format("{0:0.#######}",value);
            return displayString;
        }

        public void SetAutoScale(SeriesDataID seriesDataID, bool autoScale)
        {
            if (_yAxes.Keys.Contains(seriesDataID))
                _yAxes[seriesDataID].AutoScale = autoScale;
        }

        public bool GetAutoScale(SeriesDataID seriesDataID)
        {
            var result = false;
            if (_yAxes.Keys.Contains(seriesDataID))
                result = _yAxes[seriesDataID].AutoScale;
            return result;
        }

        public void SetYAxisScale(SeriesDataID seriesDataID, double min, double max)
        {
            if (_yAxes.Keys.Contains(seriesDataID))
                _yAxes[seriesDataID].SetYAxisScale(min, max);
        }

        /// <summary>
        /// An unknown series reports a default range of 0 to 10.
        /// </summary>
        public void GetYAxisScale(SeriesDataID seriesDataID, out double min, out double max)
        {
            if (_yAxes.Keys.Contains(seriesDataID))
                _yAxes[seriesDataID].GetYAxisScale(out min, out max);
            else
            {
                min = 0;
                max = 10;
            }
        }

        public void SetSeriesColour(SeriesDataID seriesDataID, ScottPlot.Color colour)
        {
            if (_yAxes.Keys.Contains(seriesDataID))
                _yAxes[seriesDataID].SeriesColor = colour;
        }

        /// <summary>
        /// An unknown series reports white.
        /// </summary>
        public ScottPlot.Color GetSeriesColour(SeriesDataID seriesDataID)
        {
            var result = ScottPlot.Colors.White;
            if (_yAxes.Keys.Contains(seriesDataID))
                result = _yAxes[seriesDataID].SeriesColor;
            return result;
        }

        public void SetLineWidth(SeriesDataID seriesDataID, float width)
        {
            if (_yAxes.Keys.Contains(seriesDataID))
                _yAxes[seriesDataID].SetLineWidth(width);
        }

        /// <summary>
        /// An unknown series reports width 1.
        /// </summary>
        public float GetLineWidth(SeriesDataID seriesDataID)
        {
            if (_yAxes.Keys.Contains(seriesDataID))
                return _yAxes[seriesDataID].GetLineWidth();
            return 1;
        }
        public int NumberOfSeries
        {
            get
            {
                var result = 0;
                if (_yAxes != null)
                    result = _yAxes.Count;
                return result;
            }
        }

        public int NumberOfVisibleSeries
        {
            get
            {
                var result = 0;
                if (_yAxes != null)
                {
                    foreach (var yAxis in _yAxes.Values)
                    {
                        if (yAxis.Visible)
                            result += 1;
                    }
                }
                    
                return result;
            }
        }

        public void SetSeriesFill(SeriesDataID seriesDataID, bool fillPlot)
        {
            if (_yAxes.Keys.Contains(seriesDataID))
                _yAxes[seriesDataID].FillPlot = fillPlot;
        }

        public bool GetSeriesFill(SeriesDataID seriesDataID)
        {
            var fill = false;
            if (_yAxes.Keys.Contains(seriesDataID))
                fill = _yAxes[seriesDataID].FillPlot;
            return fill;
        }

        /// <summary>
        /// Write-only: the value is applied to the series present now and is not stored, so series
        /// added later keep their own setting.
        /// </summary>
        public bool ShowLabels { set
            {
                foreach (var yAxis in _yAxes.Values)
                {
                    yAxis.ShowLabels = value;
                }
            } }

        // Add a series.  Returns true only if the series was added, or false if it was already there.
        public bool AddSeries(SeriesDataSet seriesDataSet, SeriesDataID seriesDataID, string Title, int viewIndex = 0, bool IsVisible = true)
        {
            var added = false;
            // A duplicate ID returns false and leaves the existing series, its title and its view
            // untouched. A new plot is created visible, then hidden if IsVisible is false.
            if (!_yAxes.ContainsKey(seriesDataID))
            {
                var yAxis = new SeriesPlot(_plots, viewIndex, seriesDataSet, seriesDataID, Title);
                _yAxes.Add(seriesDataID, yAxis);
                added = true;

                yAxis.Visible = true;
                if (!IsVisible)
                    yAxis.Visible = false;
            }

            return added;
        }

        public void ShowSeries(SeriesDataID seriesDataID, bool show)
        {
            if (_yAxes.TryGetValue(seriesDataID, out SeriesPlot plot))
                plot.Visible = show;
        }

        /// <summary>
        /// Delete is called on every plot before the dictionary is emptied, so the dictionary is
        /// not modified while it is being enumerated.
        /// </summary>
        public void Clear()
        {
            foreach (var seriesDataId in _yAxes.Keys)
            {
                _yAxes[seriesDataId].Delete();
            }

            _yAxes.Clear();
        }

        /// <summary>
        /// Any series whose view index lies past the last visible view is moved to view 0, keeping
        /// its visibility.
        /// </summary>
        public void EnsureSeriesInVisibleViews()
        {
            foreach (var yAxis in _yAxes.Values)
            {
                if (yAxis.GetViewIndex() > _plots.NumberOfVisiblePlots - 1)
                    yAxis.MoveToViewIndex(0, yAxis.Visible);
            }
        }

        /// <summary>
        /// With more than one series, visible series are dealt round-robin over the visible views,
        /// and then hidden series start again at view 0 the same way. For example, 3 visible views
        /// and 4 visible series give views 0, 1, 2, 0. With one series or none, nothing moves.
        /// </summary>
        public void SpreadSeriesAcrossVisibleViews()
        {
            if (NumberOfSeries > 1)
            {
                var plotsNumber = _plots.NumberOfVisiblePlots;
                var viewIndex = 0;

                foreach (var yAxis in _yAxes.Values)
                {
                    var visible = yAxis.Visible;
                    if (visible)
                    {
                        yAxis.MoveToViewIndex(viewIndex, visible);
                        viewIndex += 1;

                        if (viewIndex >= plotsNumber) viewIndex = 0;
                    }
                }

                viewIndex = 0;
                foreach (var yAxis in _yAxes.Values)
                {
                    var visible = yAxis.Visible;
                    if (!visible)
                    {
                        yAxis.MoveToViewIndex(viewIndex, visible);
                        viewIndex += 1;

                        if (viewIndex >= plotsNumber) viewIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Out-of-range view indexes and unknown IDs are ignored.
        /// </summary>
        public void MoveSeriesToViewIndex(SeriesDataID seriesDataID, int viewIndex)
        {
            if (viewIndex >= 0 && viewIndex < _plots.NumberOfVisiblePlots && _yAxes.TryGetValue(seriesDataID, out SeriesPlot plot))
            {
                plot.MoveToViewIndex(viewIndex, plot.Visible);
            }
        }

        /// <summary>
        /// Returns 0 for a null or unknown ID, the same value as a series in the first view.
        /// </summary>
        public int GetViewIndexForSeries(SeriesDataID seriesDataId)
        {
            var index = 0;
            if (seriesDataId != null && _yAxes.TryGetValue(seriesDataId, out SeriesPlot plot))
            {
                index = plot.GetViewIndex();
            }
            return index;
        }

        public void AdjustYAxesForStacking()
        {
            foreach (var yAxis in _yAxes.Values)
            {
                yAxis.AdjustYAxisForStacking();
            }
        }

        /// <summary>
        /// Each plot's UpdatePlot returns an X value, and the smallest non-negative one across all
        /// series is used to clear trigger markers before it. With no series, or none non-negative,
        /// no markers are cleared. The left margin is recalculated last.
        /// </summary>
        public void RefreshYAxes(bool forceRefresh = false)
        {
            var minTime = double.MaxValue;
            foreach (var yAxis in _yAxes.Values)
            {
                var valueX = yAxis.UpdatePlot(forceRefresh);
                if (valueX >=0 && valueX < minTime)
                    minTime = valueX;
            }
            if (minTime != double.MaxValue)
                _plots.ClearTriggerMarkersBefore(minTime);

            _plots.SetYAxisLeftMargin();
        }

        /// <summary>
        /// The Y axes refresh before the X limits move to the window from startTime to startTime +
        /// timeLength; for example, 10 and 5 show 10 to 15.
        /// </summary>
        public void Tick(double startTime, double timeLength, bool forceRefresh = false)
        {
            RefreshYAxes(forceRefresh);

            _plots.SetAxisLimitsX(startTime, startTime + timeLength);
        }

        /// <summary>
        /// Zero is treated as no data: a series reporting 0 is skipped, and the result is the
        /// smallest non-zero time, or 0 if every series reports 0. For example, reports {0, 5, 3}
        /// give 3.
        /// </summary>
        public double GetEarliestDataPoint()
        {
            double earliestX = 0;
            foreach (var kv in _yAxes)
            {
                double xTime = kv.Value.EarliestDataPoint();
                if ((xTime != 0 && xTime < earliestX) || (earliestX == 0 && xTime > 0))
                    earliestX = xTime;
            }
            return earliestX;
        }
    }

    // a structure to represent a specific addressed data item within a list frame's IO data
    public abstract class SeriesDataID
    {
        public abstract override int GetHashCode();
        public abstract override bool Equals(Object obj);
        public abstract bool EqualsIgnoreBit(Object obj);
        /// <summary>
        /// A value of -1 or below means the whole value is used; 0 or more selects one bit in
        /// DataBank.ExtractBit.
        /// </summary>
        public abstract int SpecificBit { get; set; }
        public abstract string Units { get; set; }
        public abstract bool IsEnum { get; }
        public abstract string AsEnum(double value);
        public abstract Dictionary<long, string> EnumCaptions { get; }
        /// <summary>
        /// When this ID is an operand of a math series, DataBank uses only the first ID in the
        /// returned list.
        /// </summary>
        public abstract List<SeriesDataID> GetSeriesValuesForData();
    }
}
