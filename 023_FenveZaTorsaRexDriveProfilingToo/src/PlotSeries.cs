using System;
using System.Collections.Generic;
using System.Windows;
using C1.Chart;
using C1.WPF.Chart;

namespace FenveZa.TorsaRex.DriveProfilingTool
{
    /// <summary>
    /// One line of the tool's chart: a model's per-sample values plotted against time (seconds), on the
    /// Y axis it is given.
    /// </summary>
    public class PlotSeries : Series
    {
        private readonly double _sampleTime;

        /// <param name="sampleTime">Seconds between the model's samples.</param>
        public PlotSeries(string name, LinePatternEnum linePattern, Axis axisY, double sampleTime)
        {
            SeriesName = name;
            LinePattern = linePattern;
            AxisY = axisY;
            _sampleTime = sampleTime;
            BindingX = "X";
            Binding = "Y";
        }

        /// <summary>
        /// Plots one sample every plotStep seconds (at least every sample), each value rounded to the given
        /// decimal places.
        /// </summary>
        public void PlotArray(double[] values, double plotStep, int decimals = 0)
        {
            int step = Math.Max(1, (int)Math.Round(plotStep / _sampleTime));
            var points = new List<Point>();
            for (int i = 0; i < values.Length; i += step)
            {
                points.Add(new Point(i * _sampleTime, Math.Round(values[i], decimals)));
            }
            ItemsSource = points;
        }

        public void PlotArray(int[] values, double plotStep, int decimals = 0)
        {
            PlotArray(Array.ConvertAll(values, v => (double)v), plotStep, decimals);
        }

        /// <summary>A flat line at the value across the profile's samples.</summary>
        public void PlotLine(double value, int numOfSamples)
        {
            ItemsSource = new List<Point> { new Point(0, value), new Point(Math.Max(0, numOfSamples - 1) * _sampleTime, value) };
        }

        public void ClearPlot()
        {
            ItemsSource = null;
        }
    }
}
