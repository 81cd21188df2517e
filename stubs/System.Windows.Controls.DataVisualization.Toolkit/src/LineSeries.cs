// Stand-in for the WPF Toolkit charting assembly (System.Windows.Controls.DataVisualization.Toolkit), which is not
// served: the line series members the scope view derives from, drawing nothing.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace System.Windows.Controls.DataVisualization.Charting
{
    /// <summary>A point of a data series.</summary>
    public class DataPoint : Control
    {
        public object ActualIndependentValue { get; set; }

        public object ActualDependentValue { get; set; }
    }

    /// <summary>A range of axis values.</summary>
    public struct Range<T>
    {
        public Range(T minimum, T maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public T Minimum { get; }

        public T Maximum { get; }
    }

    /// <summary>An axis that places values on the plot area.</summary>
    public interface IAxis
    {
        UnitValue GetPlotAreaCoordinate(object value);
    }

    /// <summary>An axis over a range of values.</summary>
    public interface IRangeAxis : IAxis
    {
        Range<IComparable> Range { get; }
    }

    /// <summary>A value in plot-area units.</summary>
    public struct UnitValue
    {
        public UnitValue(double value)
        {
            Value = value;
        }

        public double Value { get; }
    }

    /// <summary>A series drawn as a line through its points.</summary>
    public class LineSeries : Control
    {
        public IRangeAxis ActualDependentRangeAxis { get; protected set; }

        public IAxis ActualIndependentAxis { get; protected set; }

        protected IEnumerable<DataPoint> ActiveDataPoints => Enumerable.Empty<DataPoint>();

        protected virtual void UpdateShape()
        {
        }

        protected void UpdateShapeFromPoints(IEnumerable<Point> points)
        {
        }
    }
}
