// Stand-in for ScottPlot.WPF (not served; ScottPlot itself is): the WPF plot control of ScottPlot 5.1.
// It holds its Plot, menu and input processor as the real control does; there is no SkiaSharp surface,
// so Refresh draws nothing.
namespace ScottPlot.WPF
{
    using System.Windows.Controls;
    using ScottPlot.Interactivity;

    public class WpfPlot : UserControl, IPlotControl
    {
        public WpfPlot()
        {
            Plot = new Plot { PlotControl = this };
            Multiplot = new Multiplot(Plot);
            UserInputProcessor = new UserInputProcessor(this);
            Menu = new WpfPlotMenu(this);
        }

        public Plot Plot { get; private set; }

        public IMultiplot Multiplot { get; set; }

        public UserInputProcessor UserInputProcessor { get; }

        public IPlotMenu Menu { get; set; }

        public SkiaSharp.GRContext GRContext => null;

        public float DisplayScale { get; set; } = 1;

        public float DetectDisplayScale() => DisplayScale;

        public void Refresh()
        {
        }

        public void Reset() => Reset(new Plot());

        public void Reset(Plot plot)
        {
            Plot = plot;
            Plot.PlotControl = this;
            Multiplot = new Multiplot(plot);
        }

        public void ShowContextMenu(Pixel position) => Menu?.ShowContextMenu(position);

        public void SetCursor(Cursor cursor)
        {
        }
    }
}
