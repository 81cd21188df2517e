// Stand-in for ComponentOne's older WPF chart (C1Chart), which cannot be had: the members the drive profiling
// tool's developer panel sets. It holds its view, data series and legend and draws nothing.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.componentone.com/winfx/2006/xaml", "C1.WPF.C1Chart")]

namespace C1.WPF.C1Chart
{
    [ContentProperty("Children")]
    public class C1Chart : Control
    {
        public ChartType ChartType { get; set; }

        public ChartView View { get; set; } = new ChartView();

        public ChartData Data { get; set; } = new ChartData();

        /// <summary>Elements shown with the chart, such as its legend.</summary>
        public ObservableCollection<UIElement> Children { get; } = new ObservableCollection<UIElement>();
    }

    public class C1ChartLegend : Control
    {
    }

    public class ChartView
    {
        /// <summary>Axes beside the chart's own X and Y axes.</summary>
        public ObservableCollection<Axis> Axes { get; } = new ObservableCollection<Axis>();
    }

    [ContentProperty("Children")]
    public class ChartData
    {
        public ObservableCollection<XYDataSeries> Children { get; } = new ObservableCollection<XYDataSeries>();
    }

    public class Axis
    {
        public AxisType AxisType { get; set; }

        public AxisPosition Position { get; set; }

        public object Title { get; set; }
    }

    public class XYDataSeries
    {
        public string Label { get; set; }

        /// <summary>Name of the axis (in the chart view's Axes) the series is drawn against; empty for the main Y axis.</summary>
        public string AxisY { get; set; }

        /// <summary>The Y values, one a point; the X of each point is its index.</summary>
        public IEnumerable ValuesSource { get; set; }
    }

    public enum ChartType
    {
        Line
    }

    public enum AxisType
    {
        X,
        Y
    }

    public enum AxisPosition
    {
        Near,
        Far
    }
}
