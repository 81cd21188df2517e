/*
 * Draws a line series by joining the active data points in the order they are enumerated.
 * UpdateShape maps each point to plot-area coordinates and passes them to UpdateShapeFromPoints.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls.DataVisualization.Charting;

namespace FenveZa.Virgo.UI.Views.Scope.Common
{
    public class UnorderedLineSeries : LineSeries
    {
        protected override void UpdateShape()
        {
            // Plot coordinate of the axis maximum; subtracting each point's dependent coordinate
            // from it flips y, so larger values sit higher.
            var maximum = ActualDependentRangeAxis.GetPlotAreaCoordinate(ActualDependentRangeAxis.Range.Maximum).Value;

            Func<DataPoint, Point> selector =
                dataPoint =>  new Point
                    (ActualIndependentAxis.GetPlotAreaCoordinate(dataPoint.ActualIndependentValue).Value,
                     (maximum - ActualDependentRangeAxis.GetPlotAreaCoordinate(dataPoint.ActualDependentValue).Value));

            var points = Enumerable.Empty<Point>();
                if (CanGraph(maximum))
                    points = ActiveDataPoints.Select(selector);

                UpdateShapeFromPoints(points);
        }

        /// <summary>
        /// Returns false for NaN or either infinity, and UpdateShape then draws an empty shape.
        /// </summary>
        private bool CanGraph(double value)
        {
            return !(double.IsNaN(value) || double.IsNegativeInfinity(value) || double.IsPositiveInfinity(value) || double.IsInfinity(value));
        }
    }
}
