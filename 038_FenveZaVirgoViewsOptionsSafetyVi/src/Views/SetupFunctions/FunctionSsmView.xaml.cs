/*
 * WPF user control defined wholly by its XAML markup, with no code of its own.
 */
using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
    /// <summary>
    /// Interaction logic for FunctionSsmView.xaml
    /// </summary>
    public partial class FunctionSsmView : UserControl
    {
        public FunctionSsmView()
        {
            // Loads that markup; named elements exist only after this call.
            InitializeComponent();
        }
    }
}
