namespace FenveZa.Setup.Controls.Scope {

    /// <summary>
    /// Interaction logic for PlotSeriesControl.xaml
    /// </summary>
    public partial class PlotSeriesControl
    {
        /// <summary>
        /// Only loads the markup. The tree view starts with no items.
        /// </summary>
        public PlotSeriesControl() {
            InitializeComponent();
        }
    }
}
