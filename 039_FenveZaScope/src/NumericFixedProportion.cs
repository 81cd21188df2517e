/*
 * Tick generator that splits the visible axis range into NumberOfDivisions equal steps, labels
 * each step with LabelFormatter, and keeps only ticks inside the range.
 */
using ScottPlot;
using ScottPlot.Rendering;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.Scope
{
    public class NumericFixedProportion : ITickGenerator
    {
        public Tick[] Ticks { get; set; }

        public void Regenerate(CoordinateRange range, Edge edge, PixelLength size, Paint paint, LabelStyle labelStyle)
        {
            List<Tick> ticks = new List<Tick>();

            double space = Math.Abs(range.Max - range.Min) / NumberOfDivisions;
            // Bounds are snapped to a multiple of the step and padded by one step. Example: range
            // 0..100, 10 divisions gives space 10, min -10, max 110, count 12.
            double min = range.Min - range.Min % space - space;
            double max = range.Max - range.Max % space + space;
            int count = (int)((max - min) / space);
            count = Math.Min(count, MaxTickCount);
            for (int i = 0; i < count; i++)
            {
                // Ticks run upward from min on an inverted axis, otherwise downward from max; with
                // the example above the loop yields 110 down to 0, and the filter then drops 110.
                double y = range.IsInverted ? min + i * space : max - i * space;

                string label = LabelFormatter(y);

                Tick tick = new Tick(y, label, true);
                ticks.Add(tick);
            }

            // remove ticks which fall out the range
            Ticks = ticks.Where(x => range.Contains(x.Position)).ToArray();
        }

        double _numberOfDivisions = 10;
        public double NumberOfDivisions { get { return _numberOfDivisions; } set { _numberOfDivisions = value; } }

        Func<double, string> _labelFormatter = ScottPlot.TickGenerators.LabelFormatters.Numeric;
        public Func<double, string> LabelFormatter { get { return _labelFormatter; } set { _labelFormatter = value; } }

        int _maxTickCount = 10000;
        public int MaxTickCount { get { return _maxTickCount; } set { _maxTickCount = value; } }
    }
}
