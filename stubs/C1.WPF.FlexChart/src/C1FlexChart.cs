// Stand-in for ComponentOne's C1FlexChart (WPF), which cannot be had: the members the cyclic torque
// compensation tool uses. It holds the items, axes and series it is given and draws nothing.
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
    }

    public class Series
    {
        public string SeriesName { get; set; }

        /// <summary>Name of the item property giving the Y values.</summary>
        public string Binding { get; set; }

        /// <summary>Name of the item property giving the X values.</summary>
        public string BindingX { get; set; }
    }
}
