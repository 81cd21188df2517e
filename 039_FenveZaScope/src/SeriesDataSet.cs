/*
 * Stores recorded series, feeds incoming sample batches into them, and runs a start/stop trigger
 * sequence against a millisecond clock. ProcessSeriesDataValues starts the clock and shifts each
 * batch's timestamps so that each source's first sample lands on the clock time at which the timer
 * last started. It then appends the points to every series that consumes that source, recomputes
 * math series, and checks the start and stop triggers. The clock is a 50 ms DispatcherTimer plus a
 * Stopwatch, with _baseTime carrying time across stops and stopwatch restarts. A stop found in a
 * batch is only flagged as pending, and the next timer tick at or past the stop time reports it
 * and may re-arm the start trigger.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Linq;
using System.Diagnostics;

namespace FenveZa.Scope
{
    public class SeriesDataSet
    {
        /// <summary>
        /// Pairs a definition with its data. Because this is a struct, _sets, _mathSeries and the
        /// lists in _setsInterestedInSeries hold separate copies of the pair, but the SeriesData
        /// reference inside is shared, so adding points through any copy updates the same series.
        /// </summary>
        private struct T_SERIES_DATA_SET
		{
            public SeriesDefinition SeriesDefinition { get; set; }
            public SeriesData SeriesData { get; set; }
        }

        /// <summary>
        /// First raw timestamp seen for each data ID, kept by FirstTimeForDevice as the anchor for
        /// shifting later batches; emptied by Reset and Clear.
        /// </summary>
        private readonly Dictionary<SeriesDataID, double> _timeStamps = new();
        private readonly List<T_SERIES_DATA_SET> _sets = new();
        /// <summary>
        /// Overwritten by the constructor; only series added after a change to SeriesLength get the
        /// new length.
        /// </summary>
        private int _seriesLength = 10000;
        /// <summary>
        /// Counts milliseconds since the timer last started or since the last 30 s restart; the
        /// full clock value is always _baseTime plus this.
        /// </summary>
        private readonly Stopwatch _stopWatch = new();


        /// <summary>
        /// Time is in milliseconds on this set's clock. TriggerHit is true only when the start came
        /// from an actual trigger condition (date/time or a watched value), not from an immediate
        /// start.
        /// </summary>
        public class TimerEventArgs : EventArgs
        {
            public double Time { get; set; }
            public bool TriggerHit { get; set; }
            public TimerEventArgs()
            {
                Time = 0.0;
                TriggerHit = false;
            }
        }

        public delegate void TimerEventHandler(object sender, TimerEventArgs e);

        public event TimerEventHandler Tick;
        public event EventHandler WaitingForStartTrigger;
        public event TimerEventHandler StartConditionMet;
        public event TimerEventHandler StopConditionMet;
        private StartTrigger _startTrigger;
        private StopTrigger _stopTrigger;
        private bool _autoRearmTriggers;

        public void ResetYAxisScaling()
		{
            foreach (var s in _sets)
			{
                s.SeriesData.ResetYAxisScaling();
			}
		}

        /// <summary>
        /// StopTimer runs first because it copies _time into _baseTime; zeroing afterwards makes
        /// the clock restart from 0. Unlike Reset, this also drops every series and the
        /// source-to-series lookups, so AddSeries is needed again before data can be stored.
        /// </summary>
        public void Clear()
        {
            StopTimer();
            _time = 0.0;
            _baseTime = 0.0;
            _startTime = 0.0;
            _armStartTriggerTime = 0.0;
            _armStopTriggerTime = 0.0;
            _sets.Clear();
            _setsInterestedInSeries.Clear();
            _mathSeries.Clear();
            _timeStamps.Clear();
        }

        /// <summary>
        /// Keeps the series and their lookups but empties their data and the per-source timestamp
        /// anchors, so the next batch from each source re-anchors to _startTime. The stored trigger
        /// times are left as they are.
        /// </summary>
        public void Reset()
        {
            StopTimer();
            _time = 0.0;
            _baseTime = 0.0;
            _startTime = 0.0;
            foreach (var s in _sets)
            {
                s.SeriesData.Reset();
            }
            _timeStamps.Clear();
        }

        /// <summary>
        /// False while waiting for a start trigger, true once it fires, so each series records into
        /// the secondary bank before the start and the primary bank after it.
        /// </summary>
        private void RecordBank(bool primaryBank)
        {
            foreach (var s in _sets)
            {
                s.SeriesData.RecordInPrimaryBank = primaryBank;
            }
        }
        /// <summary>
        /// _armStartTrigger is set unconditionally, so ProcessSeriesDataValues evaluates the start
        /// condition next batch. Calling Arm() on the trigger and raising the event only happen
        /// when a start trigger exists and a WaitingForStartTrigger handler is attached.
        /// </summary>
        private void ArmStartTrigger()
        {
            _armStartTrigger = true;
            RecordBank(false);
            if (WaitingForStartTrigger != null && _startTrigger != null)
            {
                _startTrigger.Arm();
                // only tell them about it if the trigger isn't waiting for something
                if (_startTrigger.TriggerMode != StartTriggerMode.NoStartTrigger)
                {
                    WaitingForStartTrigger(this, new EventArgs());
                }
            }
        }
        /// <summary>
        /// Called on every batch, so it does nothing while the timer is running. On a real start
        /// the clock resumes from _baseTime, that value becomes _startTime, the start trigger is
        /// armed, and the stop trigger stays disarmed until the start fires.
        /// </summary>
        public void StartTimer()
        {
            if (_timer == null)
            {
                _timer = new DispatcherTimer();
            }
            if (!_timer.IsEnabled)
            {
                // Detaching before attaching means repeated start/stop cycles never leave the
                // handler subscribed twice.
                _timer.Tick -= _timer_Elapsed;
                _timer.Tick += _timer_Elapsed;
                _timer.Interval = TimeSpan.FromMilliseconds(50); // 20Hz
                _timer.IsEnabled = true;
                _stopWatch.Start();
                _time = _baseTime + _stopWatch.ElapsedMilliseconds;
                _startTime = _time;
                ArmStartTrigger();
                _armStopTrigger = false;
            }
        }

        private DispatcherTimer _timer;
        /// <summary>
        /// Saves the last clock value into _baseTime and zeroes the stopwatch so a later StartTimer
        /// continues the timeline instead of jumping back. All arm flags and any pending stop are
        /// cleared, so a detected but not yet reported stop is dropped.
        /// </summary>
        public void StopTimer()
        {
            if (_timer != null)
            {
                _timer.Tick -= _timer_Elapsed;
                if (_timer.IsEnabled)
                {
                    _timer.IsEnabled = false;
                    _baseTime = _time;
                    _stopWatch.Stop();
                    _stopWatch.Reset();
                }
            }
            _armStartTrigger = false;
            _armStopTrigger = false;
            _pendingStopTrigger = false;
        }
        /// <summary>
        /// Reads the clock live rather than the last tick's _time. Before any timer exists it
        /// returns _baseTime, which SetScopeTraceData may have advanced. The lock uses the same
        /// object as the tick handler so it never reads between the base update and the stopwatch
        /// restart.
        /// </summary>
        public double CurrentTime
        {
            get
            {
                double t = 0;
                if (_timer != null)
                {
                    lock (_timer)
                    {
                        t = _baseTime + _stopWatch.ElapsedMilliseconds;
                    }
                }
                else
                {
                    t = _baseTime;
                }
                return t;
            }
        }
                
        /// <summary>
        /// Clock value sampled on the last tick or start, in milliseconds.
        /// </summary>
        double _time;
        double _baseTime;
        /// <summary>
        /// Clock value at the last timer start; incoming timestamps are aligned so each source's
        /// first sample equals this.
        /// </summary>
        double _startTime;
        bool _armStartTrigger;
        /// <summary>
        /// Time at which the start condition was met; StopAfterDuration measures from it, and
        /// value-based stops ignore samples at or before it.
        /// </summary>
        double _armStartTriggerTime;
        
        bool _armStopTrigger;
        double _armStopTriggerTime;
        /// <summary>
        /// Set when a batch hits the stop condition; the event waits for a tick whose clock has
        /// reached _armStopTriggerTime.
        /// </summary>
        bool _pendingStopTrigger;

        /// <summary>
        /// Runs on the dispatcher thread every 50 ms.
        /// </summary>
        private void _timer_Elapsed(object sender, System.EventArgs e)
        {
            if (_timer.IsEnabled)
            {
                lock (_timer)
                {
                    _time = _baseTime + _stopWatch.ElapsedMilliseconds;
                    // Protect against 32 bit overflow
                    if (_stopWatch.ElapsedMilliseconds > 30000.0)
                    {
                        // Folding elapsed time into the base keeps the clock continuous: base 0
                        // and elapsed 30010 gives _time 30010, then base 30010 and stopwatch 0, so
                        // the next tick reads 30010 plus the new elapsed time.
                        _baseTime = _time;
                        _stopWatch.Restart();
                    }
                }
                if (Tick != null)
                {
                    Tick(this, new TimerEventArgs() { Time = _time});
                }
                if (_pendingStopTrigger)
				{
                    // The event reports the stop trigger's own time, not the tick time, so
                    // listeners see where in the data the stop happened.
                    if (_time >= _armStopTriggerTime)
					{
                        _pendingStopTrigger = false;
                        if (StopConditionMet != null)
                        {
                            StopConditionMet(this, new TimerEventArgs() { Time = _armStopTriggerTime });
                        }
                        // Re-arming switches recording back to the secondary bank and waits for
                        // the next start condition, giving repeated captures.
                        if (AutoRearmTriggers)
                        {
                            ArmStartTrigger();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each source ID, the sets whose data is built from it (from GetSeriesValuesForData),
        /// so one incoming batch can feed a plain series and any math series that uses it.
        /// </summary>
        private Dictionary<SeriesDataID, List<T_SERIES_DATA_SET>> _setsInterestedInSeries = new();
        private List<T_SERIES_DATA_SET> _mathSeries = new();

        /// <summary>
        /// The value is stored without the 1000 minimum that the SeriesLength setter enforces.
        /// </summary>
        public SeriesDataSet(int seriesLength)
        {
            _seriesLength = seriesLength;
        }
        
        public StartTrigger StartTrigger
        {
            get { return _startTrigger; }
            set { _startTrigger = value; }
        }
        public StopTrigger StopTrigger
        {
            get { return _stopTrigger; }
            set { _stopTrigger = value; }
        }
        /// <summary>
        /// Returns false when there is no start trigger, when the start mode is NoStartTrigger or
        /// StartAtDateTime, or when a stop trigger exists in NoStopTrigger mode. A null stop
        /// trigger does not force false.
        /// </summary>
        public bool AutoRearmTriggers
        {
            get
            {
                // Not useful in these modes:
                if (_startTrigger == null ||
                    _startTrigger.TriggerMode == StartTriggerMode.NoStartTrigger ||
                    _startTrigger.TriggerMode == StartTriggerMode.StartAtDateTime)
                {
                    return false;
                }
                if ( _stopTrigger != null && _stopTrigger.TriggerMode == StopTriggerMode.NoStopTrigger)
                {
                    return false;
                }
                return _autoRearmTriggers;
            }
            set { _autoRearmTriggers = value; }
        }

        public int SeriesLength
        {
            get { return _seriesLength; }
            // Values below 1000 are silently ignored; existing series keep their length.
            set { if (value >= 1000) { _seriesLength = value; } }
        }

        /// <summary>
        /// Unknown IDs are ignored.
        /// </summary>
        public void SetSeriesYOffset(SeriesDataID seriesDataID, double yOffset)
        {
            SeriesData seriesData = GetSeries(seriesDataID);
            if (seriesData != null)
            {
                seriesData.YAxisOffset = yOffset;
            }
        }

        /// <summary>
        /// Returns 0.0 when the ID is unknown.
        /// </summary>
        public double GetSeriesYOffset(SeriesDataID seriesDataID)
        {
            double yOffset = 0.0;
            SeriesData seriesData = GetSeries(seriesDataID);
            if (seriesData != null)
            {
                yOffset = seriesData.YAxisOffset;
            }
            return yOffset;
        }
		public void SetSeriesScalingFactor(SeriesDataID seriesDataID, decimal scalingFactor)
		{
			SeriesData seriesData = GetSeries(seriesDataID);
			if (seriesData != null)
			{
				seriesData.ScalingFactor = scalingFactor;
			}
		}

		public decimal GetSeriesScalingFactor(SeriesDataID seriesDataID)
		{
			// One is returned when the ID is unknown.
			decimal scalingFactor = decimal.One;
			SeriesData seriesData = GetSeries(seriesDataID);
			if (seriesData != null)
			{
				scalingFactor = seriesData.ScalingFactor;
			}
			return scalingFactor;
		}

		/// <summary>
		/// Linear search comparing with Equals; returns the first match, or -1.
		/// </summary>
		private int IndexOfSeries(SeriesDataID seriesDataID)
        {
            int i = -1;
            for (int s = 0; s < _sets.Count; s++)
            {
                if (_sets[s].SeriesDefinition.DataId.Equals(seriesDataID))
                {
                    i = s;
                    break;
                }
            }
            return i;
        }

        /// <summary>
        /// Nothing checks for an existing ID, so adding the same ID twice stores two sets, and
        /// lookups by ID only ever reach the first.
        /// </summary>
        public void AddSeries(SeriesDefinition seriesDefinition)
        {
            T_SERIES_DATA_SET newSet = new()
            {
                SeriesDefinition = seriesDefinition,
                SeriesData = new SeriesData(seriesDefinition.DataId, _seriesLength)
            };
            _sets.Add(newSet);

            if (seriesDefinition.DataId is IMathSeriesDataID)
            {
                _mathSeries.Add(newSet);
            }

            // A math series whose ID depends on sources A and B is added to the lists for both, so
            // a batch from either one reaches it.
            List<SeriesDataID> ids = seriesDefinition.DataId.GetSeriesValuesForData();
            foreach (SeriesDataID id in ids)
            {
                if (_setsInterestedInSeries.TryGetValue(id, out List<T_SERIES_DATA_SET> interestedSets))
                {
                    interestedSets.Add(newSet);
                }
                else
                {
                    interestedSets = new List<T_SERIES_DATA_SET> { newSet };
                    _setsInterestedInSeries.Add(id, interestedSets);
                }
            }
        }
        /// <summary>
        /// Returns null for an unknown ID.
        /// </summary>
        public SeriesData GetSeries(SeriesDataID dataID)
        {
            T_SERIES_DATA_SET? set = GetSeriesSet(dataID);
            if (set == null)
            {
                return null;
            }
            return set.Value.SeriesData;
        }

        private T_SERIES_DATA_SET? GetSeriesSet(SeriesDataID seriesDataID)
        {
            int i = IndexOfSeries(seriesDataID);
            if (i >= 0)
            {
                return _sets[i];
            }
            return null;
        }
        
        // Not applicable for math series
        private T_SERIES_DATA_SET GetSeries(SeriesDefinition seriesDefinition)
        {
            // Get-or-add: an unknown definition is added, and because AddSeries appends, the new
            // set is the last entry.
            int i = IndexOfSeries(seriesDefinition.DataId);
            if (i < 0)
            {
                AddSeries(seriesDefinition);
                i = _sets.Count - 1;
            }
            return _sets[i];
        }

        /// <summary>
        /// Loading trace data is only accepted while the timer is stopped. _baseTime is raised to
        /// the latest time the series reports: base 0 and returned 5000 gives base 5000, so a later
        /// start continues after the loaded trace.
        /// </summary>
        public void SetScopeTraceData(SeriesDataID dataId, ScopeTraceData traceData)
        {
            if ((_timer == null) || !_timer.IsEnabled)
            {
                // Find the series that handles this reported data, and anything it also
                // supplies
                SeriesData series = GetSeries(dataId);
                if (series != null)
                {
                    double t = series.SetScopeTraceData(dataId, traceData);
                    if (t > _baseTime)
                    {
                        _baseTime = t;
                    }
                }
            }
        }

        /// <summary>
        /// The first call for an ID stores its timestamp; later calls return that stored value.
        /// With a first sample at 123456 ms and _startTime 2000, ProcessSeriesDataValues derives an
        /// offset of 121456, so a later sample at 124456 becomes 3000.
        /// </summary>
        double FirstTimeForDevice(SeriesDataID dataID, double timeStamp)
        {
            if (!_timeStamps.TryGetValue(dataID, out double d))
            {
                _timeStamps.Add(dataID, timeStamp);
                d = timeStamp;
            }
            return d;
        }

        /// <summary>
        /// Decides whether recording starts on this batch. No trigger, a no-trigger mode or a
        /// trigger with no watched series starts at the current clock time. Date/time mode asks the
        /// trigger directly, and a watched series is scanned sample by sample. On a hit the start
        /// is disarmed and, if a stop trigger exists, the stop is armed.
        /// </summary>
        private bool StartTriggerIndicatesGo(SeriesDataID seriesDataID, List<double> times, List<double> values, out bool startDueToActualTrigger)
        {
            bool res = false;
            bool trigHit = false;
            startDueToActualTrigger = false;
            if (_startTrigger == null || _startTrigger.TriggerMode == StartTriggerMode.NoStartTrigger)
            {
                _armStartTriggerTime = _time;
                trigHit = true;
            }
            else if (_startTrigger.TriggerMode == StartTriggerMode.StartAtDateTime)
            {
                trigHit = _startTrigger.Triggered(0);
                if (trigHit)
                {
                    _armStartTriggerTime = _time;
                    startDueToActualTrigger = true;
                }
            }
            else if (_startTrigger.StartOnSeriesDataId == null)
            {
                trigHit = true; // Assuming that the trigger is the time at which it's armed
                _armStartTriggerTime = _time;
            }
            else if (_startTrigger.StartOnSeriesDataId.EqualsIgnoreBit(seriesDataID))
            {
                for (int i = 0; i < values.Count; ++i)
                {
                    double value = values[i];
                    // With SpecificBit 3 and value 13 (binary 1101): 13 & 8 = 8, shifted right by
                    // 3 gives 1. The value is truncated to int first.
                    if ((_startTrigger.StartOnSeriesDataId is ParameterDataID) && ((ParameterDataID)_startTrigger.StartOnSeriesDataId).SpecificBit > -1)
                    {
                        int iBit = ((ParameterDataID)_startTrigger.StartOnSeriesDataId).SpecificBit;
                        value = ((int)value & (0x01 << iBit)) >> iBit;
                    }
                    trigHit = _startTrigger.Triggered(value);
                    if (trigHit)
                    {
                        // Uses the sample's own timestamp, already shifted onto the clock, so the
                        // start time lies inside the data.
                        _armStartTriggerTime = times[i];
                        startDueToActualTrigger = true;
                        break;
                    }
                }
            }
            if (trigHit)
            {
                res = true;
                _armStartTrigger = false;
                if (_stopTrigger != null)
                {
                    _armStopTrigger = true;
                    _stopTrigger.Arm();
                }
            }
            return res;
        }

        /// <summary>
        /// StopAfterDuration passes the time from the start to the batch's last timestamp, for
        /// example start 1000 and last 6000 gives 5000. Other modes scan the watched series for a
        /// sample after the start that satisfies the trigger. A hit disarms the stop trigger.
        /// </summary>
        private bool StopTriggerIndicatesStop(SeriesDataID seriesDataID, List<double> times, List<double> values)
        {
            bool res = false;
            bool trigHit = false;
            if (_stopTrigger != null && _stopTrigger.TriggerMode != StopTriggerMode.NoStopTrigger)
            {
                if (_stopTrigger.TriggerMode == StopTriggerMode.StopAfterDuration)
                {
                    res = _stopTrigger.Triggered(times[times.Count - 1] - _armStartTriggerTime, 0);
                    if (res)
                    {
                        _armStopTriggerTime = times[times.Count - 1];
                        trigHit = true;
                    }
                }
                else
                {
                    if (_stopTrigger.StopOnSeriesDataID != null && _stopTrigger.StopOnSeriesDataID.EqualsIgnoreBit(seriesDataID))
                    {
                        for (int i = 0; i < values.Count; ++i)
                        {
                            // Skipping samples up to the start time keeps the sample that fired
                            // the start, or earlier ones in the same batch, from also ending the
                            // capture.
                            if (times[i] > _armStartTriggerTime)
                            {
                                double value = values[i];
                                if ((_stopTrigger.StopOnSeriesDataID is ParameterDataID) && ((ParameterDataID)_stopTrigger.StopOnSeriesDataID).SpecificBit > -1)
                                {
                                    int iBit = ((ParameterDataID)_stopTrigger.StopOnSeriesDataID).SpecificBit;
                                    value = ((int)value & (0x01 << iBit)) >> iBit;
                                }
                                res = _stopTrigger.Triggered(0, value);
                                if (res)
                                {
                                    _armStopTriggerTime = times[i];
                                    trigHit = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            if (trigHit)
            {
                _armStopTrigger = false;
                res = true;
            }
            return res;
        }

        /// <summary>
        /// The caller's TimesMs lists are changed in place by the shift below. Each source's first
        /// sample, TimesMs[0], is read on every batch.
        /// </summary>
        public void ProcessSeriesDataValues(IEnumerable<SeriesDataValues> seriesDataValues)
        {
            StartTimer();
            //check start trigger
            //update time offset;
            //dataPoints
            //add to series
            //update math series
            //check stop

            foreach (var seriesData in seriesDataValues) // one SeriesDataValues for each non-math series in the set sent
            {
                double offset = FirstTimeForDevice(seriesData.DataID, seriesData.TimesMs[0]) - _startTime;
                for (int i = 0; i < seriesData.TimesMs.Count(); i++)
                {
                    seriesData.TimesMs[i] -= offset;
                }

                if (_setsInterestedInSeries.TryGetValue(seriesData.DataID, out List<T_SERIES_DATA_SET> sets))
                {
                    foreach (var set in sets)
                    {
                        // Every interested set receives the same already shifted lists.
                        set.SeriesData.AddPointRange(seriesData.DataID, seriesData.TimesMs, seriesData.Values);
                    }
                }

                // Math series are recomputed after each source batch, not once per call, so they
                // reflect whatever inputs have arrived so far.
                foreach (var set in _mathSeries)
                {
                    set.SeriesData.ProcessMathSeriesData();
                }

                // The start is checked after the points are stored, so the batch that triggers the
                // start is already recorded, in the secondary bank.
                if (_armStartTrigger)
                {
                    if (StartTriggerIndicatesGo(seriesData.DataID, seriesData.TimesMs, seriesData.Values, out bool startDueToActualTrigger))
                    {
                        RecordBank(true);
                        if (StartConditionMet != null)
                        {
                            StartConditionMet(this, new TimerEventArgs() { Time = _armStartTriggerTime, TriggerHit = startDueToActualTrigger });
                        }
                    }
                }
                // A start found just above arms the stop trigger, so the same batch is also
                // checked for a stop.
                if (_armStopTrigger && StopTriggerIndicatesStop(seriesData.DataID, seriesData.TimesMs, seriesData.Values))
                {
                    // Don't immediately send the event
                    _pendingStopTrigger = true;
                }
            }
        }
	}

    /// <summary>
    /// Values and TimesMs are parallel lists: the value at an index was sampled at the time at the
    /// same index.
    /// </summary>
    public class SeriesDataValues
    {

        public List<double> Values { get; set; } = new List<double>();
        public List<double> TimesMs { get; set; } = new List<double>();
        public SeriesDataID DataID { get; set; }
    }
    /// <summary>
    /// Equality depends only on DataId; a definition with a null DataId equals nothing, not even
    /// itself.
    /// </summary>
    public class SeriesDefinition
    {
        public bool Enabled { get; set; }
        public string Title { get; set; }
        public SeriesDataID DataId;
        public int Offset { get; set; }
        public decimal ScalingFactor { get; set; }
        public int ViewIndex { get; set; }

        public override string ToString()
        {
            return Title;
        }

        public override bool Equals(object obj)
        {
            // If parameter is null or wrong type, return false.
            if (obj == null || !(obj is SeriesDefinition))
            {
                return false;
            }

            SeriesDefinition def = obj as SeriesDefinition;
            if (DataId == null || def.DataId == null)
            {
                return false;
            }
            return DataId.Equals(def.DataId);
        }

        /// <summary>
        /// ScalingFactor defaults to one so an untouched definition leaves values unscaled.
        /// </summary>
        public SeriesDefinition()
        {
            Enabled = false;
            Title = "";
            DataId = null;
            Offset = 0;
            ScalingFactor = decimal.One;
            ViewIndex = 0;
        }
    }

}
