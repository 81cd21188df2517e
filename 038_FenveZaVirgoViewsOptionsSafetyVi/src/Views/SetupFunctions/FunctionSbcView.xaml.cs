/*
 * WPF user control defined wholly by its XAML markup, with no code of its own.
 */
using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
    /// <summary>
    /// Interaction logic for FunctionSbcView.xaml
    /// </summary>
    public partial class FunctionSbcView : UserControl
    {
        public FunctionSbcView()
        {
            // Loads that markup; named elements exist only after this call.
            InitializeComponent();
        }
    }
}
