/*
 * Combines two x/y point streams, a left and a right, into one output series by applying an
 * arithmetic operator point by point. Callers append points with AddPointRangeL/AddPointRangeR,
 * call ProcessDataPoints to merge whatever can be paired, then read the result with GetDataPoints.
 * Merging walks both x lists in step, assuming each is in ascending x order. Where only one side
 * has a point at some x, the other side's last seen y is held and used instead. Input points that
 * have been merged are dropped, while output keeps growing until ClearDataPoints or Clear.
 */
using System;
using System.Collections.Generic;

namespace FenveZa.Scope
{
    internal class MathSeries
    {
        /// <summary>
        /// Left and right input buffers, kept as parallel x and y lists; a point stays here until
        /// ProcessDataPoints consumes it.
        /// </summary>
        List<double> _lXs = new List<double>();
        List<double> _lYs = new List<double>();
        List<double> _rXs = new List<double>();
        List<double> _rYs = new List<double>();

        /// <summary>
        /// Last y taken from each side, used when only the other side has a point at a given x;
        /// both start at 0, so early unmatched points are combined with 0.
        /// </summary>
        double _lastLY = 0;
        double _lastRY = 0;

        /// <summary>
        /// Merged output, appended to by every ProcessDataPoints call and emptied only by
        /// ClearDataPoints or Clear.
        /// </summary>
        List<double> _xs = new List<double>();
        List<double> _ys = new List<double>();

        public SeriesOperator Operator { get; set; } = SeriesOperator.Subtract;

        public void CopyTo(MathSeries mathSeries)
        {
            mathSeries._lXs.Clear();
            mathSeries._lXs.AddRange(this._lXs);

            mathSeries._lYs.Clear();
            mathSeries._lYs.AddRange(this._lYs);

            mathSeries._rXs.Clear();
            mathSeries._rXs.AddRange(this._rXs);

            mathSeries._rYs.Clear();
            mathSeries._rYs.AddRange(this._rYs);

            mathSeries._lastLY = _lastLY;
            mathSeries._lastRY = _lastRY;

            mathSeries._xs.Clear();
            mathSeries._xs.AddRange(this._xs);

            mathSeries._ys.Clear();
            mathSeries._ys.AddRange(this._ys);

            mathSeries.Operator = this.Operator;
        }            

        /// <summary>
        /// An operator value outside the five cases leaves the result at 0, and an infinite or NaN
        /// result is replaced by 0, so Divide with R = 0 yields 0.
        /// </summary>
        double PerformOperation(double L, double R)
        {
            double calculatedY = 0;

            switch (Operator)
            {
                case SeriesOperator.Add:
                    calculatedY = L + R;
                    break;
                case SeriesOperator.Subtract:
                    calculatedY = L - R;
                    break;
                case SeriesOperator.Multiply:
                    calculatedY = L * R;
                    break;
                case SeriesOperator.Divide:
                    calculatedY = L / R;
                    break;
                case SeriesOperator.Copy:
                    calculatedY = L;
                    break;
            }
            if (Double.IsInfinity(calculatedY) || Double.IsNaN(calculatedY))
            {
                calculatedY = 0;
            }
            return calculatedY;
        }

        /// <summary>
        /// Example: left x {1,2,3}, right x {2,4}. x=1 uses left y with held right y 0; x=2 pairs
        /// both; x=3 uses left y with the held right y from 2. The loop stops when left runs out,
        /// so right's x=4 stays buffered for the next call.
        /// </summary>
        public void ProcessDataPoints()
        {
            int l = 0;
            int r = 0;

            while (l < _lXs.Count && r < _rXs.Count)
            {
                double calcY;
                // Exact double equality decides pairing, so x values must match bit for bit to be
                // treated as the same sample.
                if (_lXs[l] == _rXs[r])
                {
                    _lastLY = _lYs[l];
                    _lastRY = _rYs[r];

                    calcY = PerformOperation(_lastLY, _lastRY);
                    _xs.Add(_lXs[l]);
                    _ys.Add(calcY);

                    l += 1;
                    r += 1;
                }
                else if (_lXs[l] < _rXs[r])
                {
                    _lastLY = _lYs[l];
                    calcY = PerformOperation(_lastLY, _lastRY);
                    _xs.Add(_lXs[l]);
                    _ys.Add(calcY);

                    l += 1;
                }
                else
                {
                    _lastRY = _rYs[r];
                    calcY = PerformOperation(_lastLY, _lastRY);
                    _xs.Add(_rXs[r]);
                    _ys.Add(calcY);

                    r += 1;
                }
            }

            // Only points actually merged are removed; the unconsumed tail of the longer side
            // waits for more input from the other side.
            _lXs.RemoveRange(0, l);
            _lYs.RemoveRange(0, l);
            _rXs.RemoveRange(0, r);
            _rYs.RemoveRange(0, r);
        }

        /// <summary>
        /// xs and ys are appended separately, and ProcessDataPoints indexes y by the x position, so
        /// ys must supply at least as many values as xs.
        /// </summary>
        public void AddPointRangeL(IEnumerable<double> xs, IEnumerable<double> ys)
        {
            _lXs.AddRange(xs);
            _lYs.AddRange(ys);
        }

        public void AddPointRangeR(IEnumerable<double> xs, IEnumerable<double> ys)
        {
            _rXs.AddRange(xs);
            _rYs.AddRange(ys);
        }

        /// <summary>
        /// On success the caller receives the internal output lists themselves, so later
        /// ProcessDataPoints calls grow what the caller holds.
        /// </summary>
        public bool GetDataPoints(out IEnumerable<double> xs, out IEnumerable<double> ys)
        {
            xs = this._xs;
            ys = this._ys;

            if (this._xs.Count == 0)
            {
                xs = null;
                ys = null;
                return false;
            }
            else
            {
                xs = this._xs;
                ys = this._ys;
                return true;
            }

        }

        public void ClearDataPoints()
        {
            _xs.Clear();
            _ys.Clear();
        }

        public void Clear()
        {
            _lXs.Clear();
            _lYs.Clear();
            _rXs.Clear();
            _rYs.Clear();
            _lastLY = 0;
            _lastRY = 0;
            _xs.Clear();
            _ys.Clear();
        }
    }
}
