using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Diagnostics
{
    /// <summary>
    /// Interaction logic for DiagnosticsView.xaml Just a generic view made up of sub views for the different diagnostics items
    /// </summary>
    public partial class DiagnosticsView : UserControl
    {
        /// <summary>
        /// CTOR
        /// </summary>
        public DiagnosticsView()
        {
            // InitializeComponent loads the XAML and creates the named encoder panels and the
            // embedded function view, so those fields stay null until it has run.
            this.InitializeComponent();
        }
    }
}
