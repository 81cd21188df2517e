/*
 * WPF user control defined wholly by its XAML markup, with no code of its own.
 */
using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
    /// <summary>
    /// Interaction logic for FunctionSesView.xaml
    /// </summary>
    public partial class FunctionSesView : UserControl
    {
        public FunctionSesView()
        {
            // Loads that markup; named elements exist only after this call.
            InitializeComponent();
        }
    }
}
