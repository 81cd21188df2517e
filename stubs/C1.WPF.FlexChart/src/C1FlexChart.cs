// Stand-in for ComponentOne's C1FlexChart (WPF), which cannot be had: the members the cyclic torque
// compensation (022) and drive profiling (023) tools use. It holds the items, axes and series it is given and draws nothing.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.componentone.com/winfx/2006/xaml", "C1.WPF.Chart")]

namespace C1.WPF.Chart
{
    [ContentProperty("Series")]
    public class C1FlexChart : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(C1FlexChart));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public Axis AxisX { get; } = new Axis();

        public Axis AxisY { get; } = new Axis();

        public ObservableCollection<Series> Series { get; } = new ObservableCollection<Series>();

        public RenderMode RenderMode { get; set; }

        /// <summary>Changes between BeginUpdate and EndUpdate are drawn once, at EndUpdate (nothing is drawn here).</summary>
        public void BeginUpdate()
        {
        }

        public void EndUpdate()
        {
        }
    }

    public class Axis
    {
        public double Min { get; set; } = double.NaN;

        public double Max { get; set; } = double.NaN;

        public double MajorUnit { get; set; } = double.NaN;

        public bool MajorGrid { get; set; }

        public object Title { get; set; }

        public double LogBase { get; set; } = double.NaN;

        public double Origin { get; set; } = double.NaN;

        public C1.Chart.Position Position { get; set; } = C1.Chart.Position.Left;
    }

    public class Series
    {
        public string SeriesName { get; set; }

        /// <summary>Name of the item property giving the Y values.</summary>
        public string Binding { get; set; }

        /// <summary>Name of the item property giving the X values.</summary>
        public string BindingX { get; set; }

        /// <summary>The series' own items; when null the chart's ItemsSource is used.</summary>
        public IEnumerable ItemsSource { get; set; }

        /// <summary>The Y axis the series is drawn against; null for the chart's AxisY.</summary>
        public Axis AxisY { get; set; }

        public C1.Chart.LinePatternEnum LinePattern { get; set; }
    }

    public enum RenderMode
    {
        Default,
        SVG
    }
}

namespace C1.Chart
{
    /// <summary>Where an axis is drawn; None hides its scale.</summary>
    public enum Position
    {
        None,
        Left,
        Right,
        Top,
        Bottom
    }

    public enum LinePatternEnum
    {
        Solid,
        Dash,
        Dot
    }
}
