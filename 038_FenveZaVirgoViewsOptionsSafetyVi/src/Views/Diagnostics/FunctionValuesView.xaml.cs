using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Diagnostics
{
    /// <summary>
    /// Interaction logic for FunctionValuesView.xaml
    /// </summary>
    public partial class FunctionValuesView : UserControl
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public FunctionValuesView()
        {
            // InitializeComponent must run first, because it creates the node tree and the
            // parameter grid that the view shows.
            this.InitializeComponent();
        }
    }
}
